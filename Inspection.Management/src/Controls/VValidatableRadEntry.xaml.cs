/*
 * A templated Xamarin.Forms control that wraps a Telerik RadEntry. It exposes bindable properties
 * for styling, keyboard, watermark, password mode and commands, and ties the entry's focus changes
 * to an IValidatable value. Gaining focus clears that value's errors and marks it valid, then runs
 * FocusCommand. Losing focus runs Validate, then UnfocusedCommand. Completion runs
 * CompletedCommand. When a RadEntry child is removed, its focus handlers are detached.
 */
using Inspection.Management.Validations;
using System;
using System.Windows.Input;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VValidatableRadEntry : TemplatedView
    {
        /// <summary>
        /// Each static field registers a bindable property owned by this control, so it can be set
        /// from XAML or through bindings. The matching CLR property reads and writes it through
        /// GetValue and SetValue.
        /// </summary>
        public static readonly BindableProperty BorderStyleProperty =
        BindableProperty.Create(nameof(BorderStyle), typeof(BorderStyle), typeof(VValidatableRadEntry));

        public static readonly BindableProperty EntryErrorBorderStyleProperty =
      BindableProperty.Create(nameof(EntryErrorBorderStyle), typeof(BorderStyle), typeof(VValidatableRadEntry));

        public static readonly BindableProperty EntryFocusedBorderStyleProperty =
      BindableProperty.Create(nameof(EntryFocusedBorderStyle), typeof(BorderStyle), typeof(VValidatableRadEntry));

        public static readonly BindableProperty ErrorLabelStyleProperty =
       BindableProperty.Create(nameof(ErrorLabelStyle), typeof(Style), typeof(VValidatableRadEntry));

        public static readonly BindableProperty InputStyleProperty =
      BindableProperty.Create(nameof(InputStyle), typeof(Style), typeof(VValidatableRadEntry));

        /// <summary>
        /// Passwords are off unless a caller sets this.
        /// </summary>
        public static readonly BindableProperty IsPasswordProperty =
      BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(VValidatableRadEntry), false);

        public static readonly BindableProperty FocusCommandProperty =
 BindableProperty.Create(nameof(FocusCommand), typeof(ICommand), typeof(VValidatableRadEntry));

        public static readonly BindableProperty UnfocusedCommandProperty =
 BindableProperty.Create(nameof(UnfocusedCommand), typeof(ICommand), typeof(VValidatableRadEntry));

        public static readonly BindableProperty CompletedCommandProperty =
BindableProperty.Create(nameof(CompletedCommand), typeof(ICommand), typeof(VValidatableRadEntry));

        /// <summary>
        /// The default is an empty string rather than null, so a watermark binding that is never
        /// set still yields a string.
        /// </summary>
        public static readonly BindableProperty WatermarkTextProperty =
BindableProperty.Create(nameof(WatermarkText), typeof(string), typeof(VValidatableRadEntry), string.Empty);
        /// <summary>
        /// Holds the value that the focus handlers validate. While it is null, focus changes skip
        /// validation and only run the commands.
        /// </summary>
        public static readonly BindableProperty ValidatablePropertyProperty =
       BindableProperty.Create(nameof(ValidatableProperty), typeof(IValidatable), typeof(VValidatableRadEntry));

        public static readonly BindableProperty KeyboardTypeProperty =
      BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(VValidatableRadEntry));

        public VValidatableRadEntry()
        {
            // Loads the XAML markup, which is compiled ahead of time because of the
            // XamlCompilation attribute on the class.
            InitializeComponent();
        }
        public BorderStyle BorderStyle
        {
            get
            {
                return (BorderStyle)GetValue(BorderStyleProperty);
            }
            set
            {
                SetValue(BorderStyleProperty, value);
            }
        }
        public BorderStyle EntryErrorBorderStyle
        {
            get
            {
                return (BorderStyle)GetValue(EntryErrorBorderStyleProperty);
            }
            set
            {
                SetValue(EntryErrorBorderStyleProperty, value);
            }
        }
        public BorderStyle EntryFocusedBorderStyle
        {
            get
            {
                return (BorderStyle)GetValue(EntryFocusedBorderStyleProperty);
            }
            set
            {
                SetValue(EntryFocusedBorderStyleProperty, value);
            }
        }
        public Style ErrorLabelStyle
        {
            get
            {
                return (Style)GetValue(ErrorLabelStyleProperty);
            }
            set
            {
                SetValue(ErrorLabelStyleProperty, value);
            }
        }
        public bool IsPassword
        {
            get
            {
                return (bool)GetValue(IsPasswordProperty);
            }
            set
            {
                SetValue(IsPasswordProperty, value);
            }
        }
        public ICommand FocusCommand
        {
            get
            {
                return (ICommand)GetValue(FocusCommandProperty);
            }
            set
            {
                SetValue(FocusCommandProperty, value);
            }
        }
        public ICommand CompletedCommand
        {
            get
            {
                return (ICommand)GetValue(CompletedCommandProperty);
            }
            set
            {
                SetValue(CompletedCommandProperty, value);
            }
        }
        public Style InputStyle
        {
            get
            {
                return (Style)GetValue(InputStyleProperty);
            }
            set
            {
                SetValue(InputStyleProperty, value);
            }
        }
        public ICommand UnfocusedCommand
        {
            get
            {
                return (ICommand)GetValue(UnfocusedCommandProperty);
            }
            set
            {
                SetValue(UnfocusedCommandProperty, value);
            }
        }
        public string WatermarkText
        {
            get
            {
                return (string)GetValue(WatermarkTextProperty);
            }
            set
            {
                SetValue(WatermarkTextProperty, value);
            }
        }
        public IValidatable ValidatableProperty
        {
            get
            {
                return (IValidatable)GetValue(ValidatablePropertyProperty);
            }
            set
            {
                SetValue(ValidatablePropertyProperty, value);
            }
        }
        public Keyboard KeyboardType
        {
            get
            {
                return (Keyboard)GetValue(KeyboardTypeProperty);
            }
            set
            {
                SetValue(KeyboardTypeProperty, value);
            }
        }
        /// <summary>
        /// Only RadEntry children are unhooked; any other child goes straight to the base handler.
        /// Removing a handler that was never attached leaves the event unchanged, so this step is
        /// harmless even if a child was never subscribed.
        /// </summary>
        protected override void OnChildRemoved(Element child)
        {
            if (child is RadEntry)
            {
                RadEntry child1 = child as RadEntry;
                child1.Focused -= radEntry_Focused;
                child1.Unfocused -= radEntry_Unfocused;
            }
            // The base call still runs for every child, so the framework's own child handling
            // happens whatever the child's type.
            base.OnChildRemoved(child);
        }
        /// <summary>
        /// On focus, errors are cleared and IsValid is set back to true. The value then reads as
        /// valid, with an empty error list, until the next unfocus validates it again.
        /// </summary>
        private void radEntry_Focused(object sender, FocusEventArgs e)
        {
            if (ValidatableProperty != null)
            {
                ValidatableProperty.Errors.Clear();
                ValidatableProperty.IsValid = true;
            }
            if (FocusCommand != null)
            {
                // The focus event arguments are passed as the command parameter. CanExecute is not
                // consulted, so the command runs whenever it is set.
                FocusCommand.Execute(e);
            }
        }
        /// <summary>
        /// Validate runs before UnfocusedCommand. The command therefore sees the IsValid and Errors
        /// state produced by this focus loss, not the state cleared on focus.
        /// </summary>
        private void radEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (ValidatableProperty != null)
            {
                ValidatableProperty.Validate();
            }
            if (UnfocusedCommand != null)
            {
                // The same FocusEventArgs instance is forwarded as the parameter, again without a
                // CanExecute check.
                UnfocusedCommand.Execute(e);
            }
        }
        /// <summary>
        /// Forwards the plain EventArgs from completion to CompletedCommand when one is bound. It
        /// performs no validation, so a completed entry is only validated once it loses focus.
        /// </summary>
        private void RadEntry_Completed(object sender, EventArgs e)
        {
            if (CompletedCommand != null)
            {
                CompletedCommand.Execute(e);
            }
        }
    }
}
