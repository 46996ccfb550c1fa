/*
 * Abstract base declaring a type list, a list of locator objects and a locate operation that
 * subclasses supply.
 */
using System;
using System.Collections.Generic;

namespace IxtaTor.Models.Corrections
{
    public abstract class CorrectionLocateHandler
    {
        public abstract List<Type> TypeList { get; set; }
        public abstract List<object> Locater { get; set; }

        public abstract void LocateToArticle();

    }
}
