using Inspection.Management.Common;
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
    public partial class QuestionsTabItemPage : ContentView
    {
    }
}
