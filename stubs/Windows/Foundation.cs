// Stand-in for the UWP Windows.Foundation and Windows.Foundation.Collections namespaces. The
// dialogs import them but use none of their types, so each namespace holds one small type only.
namespace Windows.Foundation
{
    /// <summary>
    /// Runs the given action once, when the holder of the deferral reports that its work is done.
    /// </summary>
    public sealed class Deferral
    {
        private global::System.Action handler;

        public Deferral(global::System.Action handler)
        {
            this.handler = handler;
        }

        public void Complete()
        {
            var action = handler;
            handler = null;
            action?.Invoke();
        }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>
    /// A set of named values.
    /// </summary>
    public interface IPropertySet : global::System.Collections.Generic.IDictionary<string, object>
    {
    }
}
