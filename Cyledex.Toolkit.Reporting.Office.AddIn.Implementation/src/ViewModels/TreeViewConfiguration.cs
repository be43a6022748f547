/*
 * Holds a tree's expand or collapse flags, keyed either by any object or by Guid, plus the
 * selected item's key or Guid.
 */
using System;
using System.Collections.Generic;

namespace Cyledex.Toolkit.Reporting.Office.AddIn.ViewModels
{
    public class TreeViewConfiguration
    {
        public Dictionary<object, bool> ItemKeyToIsExpandedMappings { get; } = new Dictionary<object, bool>();
        public Dictionary<Guid, bool> ItemGuidToIsExpandedMappings { get; } = new Dictionary<Guid, bool>();

        public object SelectedItemKey { get; set; }

        public Guid? SelectedItemGuid { get; set; }
    }
}
