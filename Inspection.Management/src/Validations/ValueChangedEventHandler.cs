/*
 * Callback that receives a changed value, with the new value first and the old value second.
 */
namespace Inspection.Management.Validations
{
    public delegate void ValueChangedEventHandler(object newValue, object oldValue);
}
