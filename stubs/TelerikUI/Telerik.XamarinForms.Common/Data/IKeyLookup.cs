// Stand-in for Telerik UI for Xamarin (not served): the key function a DelegateGroupDescriptor groups by.
namespace Telerik.XamarinForms.Common.Data
{
    /// <summary>Returns the group key of an item; items with equal keys (object.Equals) share a group.</summary>
    public interface IKeyLookup
    {
        object GetKey(object instance);
    }
}
