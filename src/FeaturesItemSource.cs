/*
 * Supplies a one-entry combobox list whose stored value and displayed text are both Casos. The
 * explicit interface Items property copies the list from getItems on each read.
 */
using Abp.Localization;
using Abp.UI.Inputs;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Peltafen.Compliance.BribelixModule
{
    public class FeaturesItemSource : ILocalizableComboboxItemSource
    {
        ICollection<ILocalizableComboboxItem> ILocalizableComboboxItemSource.Items => getItems().ToList();

        /// <summary>
        /// Returns a new list on every call.
        /// </summary>
        public ICollection<ILocalizableComboboxItem> getItems()
        {
            var items = new List<ILocalizableComboboxItem>()
            {
                new LocalizableComboboxItem("Casos", new FixedLocalizableString("Casos"))
            };

            return items;
        }
    }
}
