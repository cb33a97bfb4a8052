using Inspection.Management.Common;
using Inspection.Management.Common.Core;
using Inspection.Management.Common.Device;
using Inspection.Management.Common.DynamicQA;
using Inspection.Management.Common.Events;
using Inspection.Management.Common.Logger;
using Inspection.Management.Common.Mappers;
using Inspection.Management.Common.Pickers;
using Inspection.Management.Common.Types;
using Inspection.Management.Common.Utilities;
using Inspection.Management.Common.Validators;
using Inspection.Management.Data.Base;
using Inspection.Management.Mapper;
using Inspection.Management.Model.Base;
using Inspection.Management.Model.Common;
using Inspection.Management.Model.DynamicQA;
using Inspection.Management.Model.Inspection;
using Inspection.Management.Resources.LanguageResources;
using Inspection.Management.Services.API.Attribute;
using Inspection.Management.ViewModels;
using Prism.Events;
using Prism.Ioc;
using Prism.Unity;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionsTabItemPage : ContentView
    {
    }
}
