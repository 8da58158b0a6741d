/*
 * Uses MEF to discover calendar source and template add-ins from a caller-supplied catalog. The
 * constructor builds a composition container and composes this object, which fills both import
 * collections. Each entry is lazy, so its metadata can be read without creating the add-in; the
 * instance is built only when its Value is first read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Pribedex.PrintableCal.Interfaces;


namespace Pribedex.PrintableCal.Common
{
    public class AddIns
    {
        private CompositionContainer _compositionContainer;

        #pragma warning disable CS0649 // Field is never assigned to; its value is the default value
        [ImportMany]
        private IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> _calendarSourceTypes;

        [ImportMany]
        private IEnumerable<Lazy<ITemplate, ITemplateType>> _templates;
        #pragma warning restore CS0649 // Field is never assigned to; its value is the default value

        public AddIns(AggregateCatalog catalog)
        {
            // The container keeps the catalog for later instance creation by the lazy entries.
            _compositionContainer = new CompositionContainer(catalog);
            // Fills the ImportMany fields, so the two properties are populated from the moment
            // construction ends.
            _compositionContainer.ComposeParts(this);
        }

        public IEnumerable<Lazy<ICalendarSource, ICalendarSourceType>> CalendarSourceTypes
        {
            get { return _calendarSourceTypes; }
        }

        public IEnumerable<Lazy<ITemplate, ITemplateType>> Templates
        {
            get { return _templates; }
        }
    }
}
