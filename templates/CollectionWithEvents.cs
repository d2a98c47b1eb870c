/*
 * A base class for the generated typed collections. It overrides the CollectionBase hooks for
 * completed insert, remove, set and clear, and each of them calls OnChanged, which raises Changed.
 * #namespace# is a placeholder that has to be replaced before the file compiles.
 */
using System;
using System.Collections;

namespace #namespace#
{
    /// <summary>A collection that raises Changed when its items are added, removed, replaced or cleared.</summary>
    public class CollectionWithEvents : CollectionBase
    {
        public event EventHandler Changed;

        protected virtual void OnChanged()
        {
            // With no handler attached, Changed is null, and invoking it would throw.
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            OnChanged();
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            OnChanged();
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            OnChanged();
        }

        protected override void OnClearComplete()
        {
            OnChanged();
        }
    }
}
