using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Controls
{
    #region VListView (Public Class)

    /// <summary>
    ///  VListView - Content view that represents the virtualized collection of items
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VListView : ContentView
    {
        #region Constructor

        /// <summary>
        ///  VListView constructor
        /// </summary>
        public VListView()
        {
            InitializeComponent();
            // The collection is created here so markup can add commands to it without assigning
            // one. A null value set later just skips the copy.
            Commands = new ObservableCollection<ControlCommandBase<RadListView>>();
        }

        #endregion Constructor

        #region Public Properties

        #region Public Bindable Properties

        /// <summary>
        ///  VListView's GroupDescriptor Property
        /// </summary>
        public static readonly BindableProperty GroupDescriptorProperty = BindableProperty.Create(nameof(GroupDescriptor), typeof(ObservableCollection<GroupDescriptorBase>), typeof(VListView), null, BindingMode.OneWayToSource);

        /// <summary>
        ///  VListView's IsLoadOnDemandEnabled Property
        /// </summary>
        public static readonly BindableProperty IsLoadOnDemandEnabledProperty = BindableProperty.Create(nameof(IsLoadOnDemandEnabled), typeof(bool), typeof(VListView), false);

        /// <summary>
        /// VListView's IsPullToRefreshEnabled Property
        /// </summary>
        public static readonly BindableProperty IsPullToRefreshEnabledProperty = BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(VListView), false);

        /// <summary>
        /// VListView's IsPullToRefreshActive Property
        /// </summary>
        public static readonly BindableProperty IsPullToRefreshActiveProperty = BindableProperty.Create(nameof(IsPullToRefreshActive), typeof(bool), typeof(VListView), false, BindingMode.TwoWay);

        /// <summary>
        /// VListView's ItemsSource Property
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(ListViewLoadOnDemandCollection), typeof(VListView), null, BindingMode.OneWay, null, ItemsSourcePropertyChanged);

        /// <summary>
        /// VListView's ItemTemplate Property
        /// </summary>
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(VListView));

        /// <summary>
        /// VListView's IsLoadOnDemandActive Property
        /// </summary>
        public static readonly BindableProperty IsLoadOnDemandActiveProperty = BindableProperty.Create(nameof(IsLoadOnDemandActive), typeof(bool), typeof(VListView), false);

        /// <summary>
        /// VListView's LoadOnDemandMode Property
        /// </summary>
        public static readonly BindableProperty LoadOnDemandModeProperty = BindableProperty.Create(nameof(LoadOnDemandMode), typeof(LoadOnDemandMode), typeof(VListView), LoadOnDemandMode.Automatic);

        /// <summary>
        /// VListView's LoadOnDemand Buffer Items Count Property
        /// </summary>
        public static readonly BindableProperty LoadOnDemandBufferItemsCountProperty = BindableProperty.Create(nameof(LoadOnDemandBufferItemsCount), typeof(int), typeof(VListView), 0);

        /// <summary>
        /// VListView's NoRecordsMessageProperty
        /// </summary>
        public static readonly BindableProperty NoRecordsMessageProperty = BindableProperty.Create(nameof(NoRecordsMessage), typeof(string), typeof(VListView));

        /// <summary>
        /// VListView's GroupHeaderTemplate Property
        /// </summary>
        public static readonly BindableProperty GroupHeaderTemplateProperty = BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(VListView));

        /// <summary>
        ///  VListView's LayoutDefinition Property - Decides ListView's Layout as Stack/Grid etc.
        /// </summary>
        public static readonly BindableProperty LayoutDefinitionProperty = BindableProperty.Create(nameof(LayoutDefinition), typeof(ListViewLayoutBase), typeof(VListView), propertyChanged: null);

        /// <summary>
        /// VListView's ItemStyle Property
        /// </summary>
        public static readonly BindableProperty ItemStyleProperty = BindableProperty.Create(nameof(ItemStyle), typeof(ListViewItemStyle), typeof(VListView), null, BindingMode.OneWay);

        /// <summary>
        /// VListView's SelectedItemStyle Property
        /// </summary>
        public static readonly BindableProperty SelectedItemStyleProperty = BindableProperty.Create(nameof(SelectedItemStyle), typeof(ListViewItemStyle), typeof(VListView), null, BindingMode.OneWay);

        /// <summary>
        /// VListView's LoadingOnDemandItemTemplate Property
        /// </summary>
        public static readonly BindableProperty LoadingOnDemandItemTemplateProperty = BindableProperty.Create(nameof(LoadingOnDemandItemTemplate), typeof(DataTemplate), typeof(VListView));

        #endregion Public Bindable Properties

        #region Public UI Bindable Properties

        /// <summary>
        /// Gets or sets the loading on demand item template of the control.
        /// </summary>
        public DataTemplate LoadingOnDemandItemTemplate
        {
            get => (DataTemplate)GetValue(LoadingOnDemandItemTemplateProperty);
            set => SetValue(LoadingOnDemandItemTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the group descriptor of the control.
        /// </summary>
        public ObservableCollection<GroupDescriptorBase> GroupDescriptor
        {
            // The default binding mode is OneWayToSource. A binding on this property with no mode
            // pushes the control's value to the source and never reads from it.
            get => (ObservableCollection<GroupDescriptorBase>)GetValue(GroupDescriptorProperty);
            set => SetValue(GroupDescriptorProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this VListView  is loadon demand enabled.
        /// </summary>
        public bool IsLoadOnDemandEnabled
        {
            // This is passed to the RadListView by binding in the markup, so setting it takes
            // effect at once.
            get => (bool)GetValue(IsLoadOnDemandEnabledProperty);
            set => SetValue(IsLoadOnDemandEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this VListView  is pull to refresh enabled.
        /// </summary>
        public bool IsPullToRefreshEnabled
        {
            get => (bool)GetValue(IsPullToRefreshEnabledProperty);
            set => SetValue(IsPullToRefreshEnabledProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this VListView  is pull to refresh active.
        /// </summary>
        public bool IsPullToRefreshActive
        {
            // The default binding mode is TwoWay, so a change made by the RadListView reaches a
            // bound source without setting Mode.
            get => (bool)GetValue(IsPullToRefreshActiveProperty);
            set => SetValue(IsPullToRefreshActiveProperty, value);
        }

        /// <summary>
        /// Gets or sets the items source.
        /// </summary>
        public ListViewLoadOnDemandCollection ItemsSource
        {
            // Only a ListViewLoadOnDemandCollection can be assigned. Each new value re-runs
            // ItemsSourcePropertyChanged, which shows or hides the no-records label.
            get => (ListViewLoadOnDemandCollection)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Gets or sets the item template.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this VListView  is load on demand active.
        /// </summary>
        public bool IsLoadOnDemandActive
        {
            get => (bool)GetValue(IsLoadOnDemandActiveProperty);
            set => SetValue(IsLoadOnDemandActiveProperty, value);
        }

        /// <summary>
        /// Gets or sets the load on demand mode.
        /// </summary>
        public LoadOnDemandMode LoadOnDemandMode
        {
            get => (LoadOnDemandMode)GetValue(LoadOnDemandModeProperty);
            set => SetValue(LoadOnDemandModeProperty, value);
        }

        /// <summary>
        /// Gets or sets the load on demand buffer count.
        /// </summary>
        public int LoadOnDemandBufferItemsCount
        {
            get => (int)GetValue(LoadOnDemandBufferItemsCountProperty);
            set => SetValue(LoadOnDemandBufferItemsCountProperty, value);
        }

        /// <summary>
        /// Gets or sets the no records message.
        /// </summary>
        public string NoRecordsMessage
        {
            // A null value shows the text "No records found", through the TargetNullValue and
            // FallbackValue in the markup.
            get => (string)GetValue(NoRecordsMessageProperty);
            set => SetValue(NoRecordsMessageProperty, value);
        }

        /// <summary>
        /// Gets or sets the list view commands
        /// </summary>
        public ObservableCollection<ControlCommandBase<RadListView>> Commands { get; set; }

        /// <summary>
        /// Gets or sets the  group header data template
        /// </summary>
        public DataTemplate GroupHeaderTemplate
        {
            get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
            set => SetValue(GroupHeaderTemplateProperty, value);
        }

        /// <summary>
        /// Gets or sets the layout definition.
        /// </summary>
        public ListViewLayoutBase LayoutDefinition
        {
            get => (ListViewLayoutBase)GetValue(LayoutDefinitionProperty);
            set => SetValue(LayoutDefinitionProperty, value);
        }

        /// <summary>
        /// Gets or sets the listview item style
        /// </summary>
        public ListViewItemStyle ItemStyle
        {
            // Null leaves the RadListView with its own item style, because this binds straight
            // through in the markup.
            get => (ListViewItemStyle)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        /// <summary>
        /// Gets or sets the listview selected item style
        /// </summary>
        public ListViewItemStyle SelectedItemStyle
        {
            get => (ListViewItemStyle)GetValue(SelectedItemStyleProperty);
            set => SetValue(SelectedItemStyleProperty, value);
        }

        #endregion Public UI Bindable Properties

        #endregion Public Properties

        #region Events

        #region Bindable Events

        /// <summary>
        /// Execute when Binding Context of the control has been set.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            // The base call comes first so the inherited binding context is in place before
            // commands and layout are passed on.
            base.OnBindingContextChanged();
            // Commands is a plain property, not bindable. Its items reach the RadListView only
            // through this copy, made each time the binding context changes.
            if (Commands != null && Commands.Any())
            {
                foreach (ControlCommandBase<RadListView> command in Commands)
                {
                    if (!TelerikListView.Commands.Contains(command))
                    {
                        TelerikListView.Commands.Add(command);
                    }
                }
            }

            // LayoutDefinition is not bound in the markup and has no change callback. It is
            // applied only here, so a later change takes effect at the next binding context
            // change. While it is null, the RadListView keeps its own layout.
            if (LayoutDefinition != null)
            {
                TelerikListView.LayoutDefinition = LayoutDefinition;
            }
        }

        /// <summary>
        /// Items Source property changed method.
        /// </summary>
        /// <param name="bindable">The bindable.</param>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        private static void ItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The callback is static and shared by every instance, so the owner is checked before
            // the cast.
            if (bindable != null && bindable is VListView)
            {
                VListView ctrl = (VListView)bindable;
                // Reads the list by child position, so the RadListView must stay the first child
                // of the Grid or this cast throws.
                RadListView listView = (RadListView)((Grid)ctrl.Content).Children.FirstOrDefault();
                // The Label must stay the last child of the Grid. Both are in one row, and being
                // declared later, it is drawn over the list.
                Label noRecordMsg = (Label)((Grid)ctrl.Content).Children.LastOrDefault();

                // A null collection and an empty one both count as no items and show the message.
                // This runs only when a different collection is assigned. Adding or removing items
                // in the same collection does not raise this callback, so the message keeps its
                // last visibility.
                bool hasItems = ctrl.ItemsSource != null && ctrl.ItemsSource.Any();
                noRecordMsg.IsVisible = !hasItems;
            }
        }

        #endregion Bindable Events

        #endregion Events

        //End of Class
    }

    #endregion VListView (Public Class)
}
