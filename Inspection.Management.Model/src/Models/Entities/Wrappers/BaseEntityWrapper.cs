/*
 * Wraps a bindable entity so views can bind to extra UI state beside it; replacing Entity raises
 * no change notice.
 */
using Prism.Mvvm;

namespace Inspection.Management.Models.Entities.Wrappers
{
    public class BaseEntityWrapper<T> : BindableBase where T : BindableBase
    {
        private T _Entity;
        public T Entity
        {
            get { return _Entity; }
            set { _Entity = value; }
        }

        public BaseEntityWrapper(T entity)
        {
            _Entity = entity;
        }
    }
}
