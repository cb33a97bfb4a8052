/*
 * Wraps an input entry with optional validation state and styling, exposing each setting as a
 * bindable property so pages can bind to it. The three handlers, matched by their event-argument
 * signatures to an entry's completed and focus events, forward each event to an optional bound
 * command. On focus, the control resets the bound validatable object's errors and validity before
 * forwarding. On unfocus, it runs the object's validation before forwarding, so validity is
 * recomputed whenever the user leaves the field.
 */
using System;
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Inspection.Management.Validations;

namespace Inspection.Management.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VValidatableEntry : TemplatedView
    {
        /// <summary>
        /// No default is given, so the style stays null until a page sets it.
        /// </summary>
        public static readonly BindableProperty ErrorLabelStyleProperty = BindableProperty.Create(nameof(ErrorLabelStyle), typeof(Style), typeof(VValidatableEntry));
        public Style ErrorLabelStyle
        {
            get => (Style)GetValue(ErrorLabelStyleProperty);
            set => SetValue(ErrorLabelStyleProperty, value);
        }

        public static readonly BindableProperty InputStyleProperty = BindableProperty.Create(nameof(InputStyle), typeof(Style), typeof(VValidatableEntry));
        public Style InputStyle
        {
            get => (Style)GetValue(InputStyleProperty);
            set => SetValue(InputStyleProperty, value);
        }

        /// <summary>
        /// Defaults to false, so input is shown in plain text unless a page opts in.
        /// </summary>
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(VValidatableEntry), false);
        public bool IsPassword
        {
            get => (bool)GetValue(IsPasswordProperty);
            set => SetValue(IsPasswordProperty, value);
        }

        /// <summary>
        /// This command and the unfocused and completed ones below default to null; each handler
        /// skips a null command rather than failing.
        /// </summary>
        public static readonly BindableProperty FocusCommandProperty = BindableProperty.Create(nameof(FocusCommand), typeof(ICommand), typeof(VValidatableEntry));
        public ICommand FocusCommand
        {
            get => (ICommand)GetValue(FocusCommandProperty);
            set => SetValue(FocusCommandProperty, value);
        }

        public static readonly BindableProperty UnfocusedCommandProperty = BindableProperty.Create(nameof(UnfocusedCommand), typeof(ICommand), typeof(VValidatableEntry));
        public ICommand UnfocusedCommand
        {
            get => (ICommand)GetValue(UnfocusedCommandProperty);
            set => SetValue(UnfocusedCommandProperty, value);
        }

        public static readonly BindableProperty CompletedCommandProperty = BindableProperty.Create(nameof(CompletedCommand), typeof(ICommand), typeof(VValidatableEntry));
        public ICommand CompletedCommand
        {
            get => (ICommand)GetValue(CompletedCommandProperty);
            set => SetValue(CompletedCommandProperty, value);
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so a page that never sets it still gets a
        /// string value.
        /// </summary>
        public static readonly BindableProperty WatermarkTextProperty = BindableProperty.Create(nameof(WatermarkText), typeof(string), typeof(VValidatableEntry), string.Empty);
        public string WatermarkText
        {
            get => (string)GetValue(WatermarkTextProperty);
            set => SetValue(WatermarkTextProperty, value);
        }

        /// <summary>
        /// The handlers change this object in place, clearing its errors and setting its validity,
        /// so whatever shares the instance sees the result without rebinding.
        /// </summary>
        public static readonly BindableProperty ValidatableProperty = BindableProperty.Create(nameof(Validatable), typeof(IValidatable), typeof(VValidatableEntry));
        public IValidatable Validatable
        {
            get => (IValidatable)GetValue(ValidatableProperty);
            set => SetValue(ValidatableProperty, value);
        }

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(VValidatableEntry));
        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        /// <summary>
        /// Defaults to zero; the two border colours below default to Color.Default.
        /// </summary>
        public static readonly BindableProperty EntryCornerRadiusProperty = BindableProperty.Create(nameof(EntryCornerRadius), typeof(double), typeof(VValidatableEntry), default(double));
        public double EntryCornerRadius
        {
            get => (double)GetValue(EntryCornerRadiusProperty);
            set => SetValue(EntryCornerRadiusProperty, value);
        }

        public static readonly BindableProperty EntryBorderColorProperty = BindableProperty.Create(nameof(EntryBorderColor), typeof(Color), typeof(VValidatableEntry), Color.Default);
        public Color EntryBorderColor
        {
            get => (Color)GetValue(EntryBorderColorProperty);
            set => SetValue(EntryBorderColorProperty, value);
        }

        public static readonly BindableProperty EntryFocusBorderColorProperty = BindableProperty.Create(nameof(EntryFocusBorderColor), typeof(Color), typeof(VValidatableEntry), Color.Default);
        public Color EntryFocusBorderColor
        {
            get => (Color)GetValue(EntryFocusBorderColorProperty);
            set => SetValue(EntryFocusBorderColorProperty, value);
        }

        public VValidatableEntry() => InitializeComponent();

        /// <summary>
        /// The command gets the raw EventArgs as its parameter, not the entered text, so a command
        /// that needs the text must read it from its own source.
        /// </summary>
        void VEntry_Completed(object sender, EventArgs e)
        {
            if (CompletedCommand != null)
                CompletedCommand.Execute(e);
        }

        /// <summary>
        /// Clearing errors and forcing IsValid to true hides any earlier error while the user
        /// edits; this runs before FocusCommand, so the command already sees the reset state.
        /// </summary>
        void VEntry_Focused(object sender, FocusEventArgs e)
        {
            if (Validatable != null)
            {
                Validatable.Errors.Clear();
                Validatable.IsValid = true;
            }

            if (FocusCommand != null)
                FocusCommand.Execute(e);
        }

        /// <summary>
        /// Validate runs before UnfocusedCommand, so a command that reads IsValid or Errors sees
        /// the result for the value just entered; with no Validatable bound, only the command runs.
        /// </summary>
        void VEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (Validatable != null)
                Validatable.Validate();

            if (UnfocusedCommand != null)
                UnfocusedCommand.Execute(e);
        }
    }
}
