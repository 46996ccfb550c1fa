/*
 * Keeps correction entities in a separate list per host product; every member goes through Of, so
 * each product's list is created on its first use.
 */
using System.Collections.Generic;
using Quadalor_Common.Definitions;
using Quadalor_Common.Models.Corrections.CorrectionMistakes;

namespace TortaZa.Model.Corrections
{
    /// <summary>
    /// The corrections kept for each document, one list per host product.
    /// </summary>
    public class CorrectionInformationCollection
    {
        private readonly Dictionary<HostProducts, List<CorrectionInformationEntity>> entities = new Dictionary<HostProducts, List<CorrectionInformationEntity>>();

        private List<CorrectionInformationEntity> Of(HostProducts product)
        {
            // A missing product gets an empty list stored, so lookups never throw for a product
            // not seen before.
            if (!entities.TryGetValue(product, out var list))
            {
                entities[product] = list = new List<CorrectionInformationEntity>();
            }
            return list;
        }

        public CorrectionInformationEntity FindName(string fullName, HostProducts product)
        {
            // Matches on FullPath exactly; List.Find returns null when nothing matches.
            return Of(product).Find(x => x.FullPath == fullName);
        }

        public CorrectionInformationEntity FindName(string fullName)
        {
            // With no product given, only the Word list is searched.
            return FindName(fullName, HostProducts.Word);
        }

        public int IndexOf(CorrectionInformationEntity entity, HostProducts product)
        {
            return Of(product).IndexOf(entity);
        }

        public void RemoveAt(int index, HostProducts product)
        {
            // Indexes are positions in that product's list, as returned by IndexOf; an index out
            // of range throws, and IndexOf gives -1 for an absent entity.
            Of(product).RemoveAt(index);
        }

        public void Add(CorrectionInformationEntity entity, HostProducts product)
        {
            Of(product).Add(entity);
        }

        public void SetCorrectionInformation(int index, CorrectionInformationEntity entity, HostProducts product)
        {
            Of(product)[index] = entity;
        }
    }
}
