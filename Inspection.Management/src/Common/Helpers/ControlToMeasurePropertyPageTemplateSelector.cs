/*
 * Picks the DataTemplate to render for a list item by reading the ControlSourceType of a
 * ControlToMeasure item. The five template properties are assigned by whoever creates the
 * selector, and each enum case maps to exactly one of them.
 */
using Inspection.Management.Controls;
using Xamarin.Forms;

namespace Inspection.Management.Common.Helpers
{
    public class ControlToMeasurePropertyPageTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ObjectDeckPartTemplate { get; set; }
        public DataTemplate JobPositionTemplate { get; set; }
        public DataTemplate HatchCoamingTemplate { get; set; }
        public DataTemplate MenuRoomTemplate { get; set; }
        public DataTemplate StationTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            ControlToMeasure controlToMeasure = item as ControlToMeasure;

            if (controlToMeasure != null)
            {
                switch (controlToMeasure.ControlSourceType)
                {
                    case Model.Enums.ControlSourceType.ObjectDeckPart:
                        return ObjectDeckPartTemplate;
                    case Model.Enums.ControlSourceType.JobPosition:
                        return JobPositionTemplate;
                    case Model.Enums.ControlSourceType.HatchCoaming:
                        return HatchCoamingTemplate;
                    case Model.Enums.ControlSourceType.MenuRoom:
                        return MenuRoomTemplate;
                    case Model.Enums.ControlSourceType.Station:
                        return StationTemplate;
                }
            }

            // Reached for any item that is not a ControlToMeasure, and for an enum value with no
            // matching case; `default` for DataTemplate is null.
            return default;
        }

    }
}
