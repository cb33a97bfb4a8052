// Stand-in for Telerik UI for Xamarin (not served): a collection whose items take their owner's BindingContext.
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Common.Internal
{
    /// <summary>
    /// The get-only child collections of the stand-in controls (commands, columns, indicators, ...). Each added
    /// bindable item inherits the owner's BindingContext (so {Binding} in XAML resolves against the page's view
    /// model) until the owner's context changes, when <see cref="PropagateBindingContext"/> hands it on again.
    /// </summary>
    internal class OwnedCollection<T> : ObservableCollection<T>
    {
        private readonly BindableObject _owner;
        private readonly Action<T> _added;
        private readonly Action<T> _removed;

        public OwnedCollection(BindableObject owner, Action<T> added = null, Action<T> removed = null)
        {
            _owner = owner;
            _added = added;
            _removed = removed;
        }

        public void PropagateBindingContext()
        {
            foreach (var item in this) BindingContextFlow.Inherit(item as BindableObject, _owner.BindingContext);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Attach(item);
        }

        protected override void SetItem(int index, T item)
        {
            var old = this[index];
            base.SetItem(index, item);
            _removed?.Invoke(old);
            Attach(item);
        }

        protected override void RemoveItem(int index)
        {
            var old = this[index];
            base.RemoveItem(index);
            _removed?.Invoke(old);
        }

        protected override void ClearItems()
        {
            var old = new T[Count];
            CopyTo(old, 0);
            base.ClearItems();
            if (_removed != null) foreach (var item in old) _removed(item);
        }

        private void Attach(T item)
        {
            BindingContextFlow.Inherit(item as BindableObject, _owner.BindingContext);
            _added?.Invoke(item);
        }
    }

    /// <summary>Hands a BindingContext down to an object that is not a visual child.</summary>
    internal static class BindingContextFlow
    {
        public static void Inherit(BindableObject child, object context)
        {
            if (child != null) BindableObject.SetInheritedBindingContext(child, context);
        }
    }
}
