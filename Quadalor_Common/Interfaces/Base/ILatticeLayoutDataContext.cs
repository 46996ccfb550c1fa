namespace Quadalor_Common.Interfaces.Base
{
    /// <summary>
    /// Marks a view model whose items are laid out in a lattice (each item's LatticeCell).
    /// </summary>
    public interface ILatticeLayoutDataContext
    {
    }
}
