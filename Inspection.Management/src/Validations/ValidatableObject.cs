/*
 * Holds a bindable value together with a list of rules, gathers the messages of the rules that
 * fail into Errors, and sets IsValid from them. Setting Value runs validation when
 * ValidateOnChange is on, then raises ValueChangedEvent with the new and old values. Reset clears
 * errors without running any rule. Errors and IsValid go through Prism's SetProperty, so bound
 * views are notified when they change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Mvvm;
using Xamarin.Essentials;

namespace Inspection.Management.Validations
{
    /// <summary>
    /// Represents validation object for binding container and applying indivitual validation rules
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ValidatableObject<T> : BindableBase, IValidatable
    {
        #region Variable
        private T _value;
        private bool _isValid = true;
        private List<string> _Errors;
        private bool _ValidateOnChange;
        #endregion
        #region Event
        public event ValueChangedEventHandler ValueChangedEvent;        
        #endregion

        #region public Properties
        public List<IValidationRule<T>> Validations { get; }        
        public List<string> Errors
        {
            get { return _Errors; }
            set { SetProperty(ref _Errors, value); }
        }

        public bool ValidateOnChange
        {
            get { return _ValidateOnChange; }
            set { SetProperty(ref _ValidateOnChange, value); }
        }
        public T Value
        {
            get { return _value; }
            set
            {
                T oldValue = _value;
                // SetProperty raises PropertyChanged only when the value differs, but the
                // validation and event logic below is decided separately.
                SetProperty(ref _value, value);
                bool valueChanged = false;
                // valueChanged is true whenever either the old or the new value is non-null, even
                // if the two are equal, so assigning the same non-null value again still validates
                // and raises the event; only null replaced by null counts as unchanged.
                if (_value != null || oldValue != null)
                {
                    valueChanged = true;
                }
                else if (_value != null && oldValue != null)
                {
                    valueChanged = (_value).Equals(oldValue);
                }
                if (ValidateOnChange && valueChanged)
                    Validate();
                if (valueChanged)
                    ValueChanged(_value, oldValue);
            }
        }
        public bool IsValid
        {
            get
            {
                return _isValid;
            }
            set
            {
                SetProperty(ref _isValid, value);
            }
        }        
        #endregion

        #region Constructor
        public ValidatableObject()
        {
            _isValid = true;
            Errors = new List<string>();
            Validations = new List<IValidationRule<T>>();
        }
        #endregion

        #region Public Methods
        public bool Validate()
        {
            Errors.Clear();
            // Where is lazy, so each rule's Check runs once when the list below enumerates it, and
            // the failure messages keep the rules' order.
            var errors = Validations.Where(v => !v.Check(Value)).Select(v => v.ValidationMessage);
            // Assigning a new list instance makes SetProperty raise PropertyChanged for Errors,
            // which clearing the old list alone would not do.
            Errors = new List<string>(errors);
            // With no rules, or with no failing rule, the object is valid.
            IsValid = !Errors.Any();
            return IsValid;         
        }

        public void Reset()
        {
            // Reset acts only when the object is invalid; a valid object keeps its current Errors
            // list.
            if(IsValid == false)
            {
                Errors = new List<string>();
                IsValid = !Errors.Any();
            }
        }
        #endregion

        private void ValueChanged(T newValue, T oldValue)
        {
            ValueChangedEvent?.Invoke(newValue, oldValue);
        }
    }    
}
