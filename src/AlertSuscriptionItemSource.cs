/*
 * Supplies a fixed list of two combobox choices, each pairing a stored value with display text
 * that is not translated. The interface's Items property rebuilds that list on every read by
 * calling getItems.
 */
using Abp.Localization;
using Abp.UI.Inputs;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Peltafen.Compliance.BribelixModule
{
    public class AlertSuscriptionItemSource : ILocalizableComboboxItemSource
    {
        ICollection<ILocalizableComboboxItem> ILocalizableComboboxItemSource.Items => getItems().ToList();

        /// <summary>
        /// Builds a new list on each call, so a caller that changes the returned collection does
        /// not affect later reads.
        /// </summary>
        public ICollection<ILocalizableComboboxItem> getItems()
        {
            var items = new List<ILocalizableComboboxItem>()
            {
                new LocalizableComboboxItem("Casos", new FixedLocalizableString("Casos")),
                new LocalizableComboboxItem("CasosRelacionados", new FixedLocalizableString("Casos Relacionados")),
            };

            return items;
        }
    }
}
