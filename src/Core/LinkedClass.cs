/*
 * Base for core modules: Link stores the owning core, then calls the onLink hook.
 */
namespace OubHackMS.Core
{
    class LinkedClass
    {
        protected OubHackMS parent;

        public virtual void onLink() { }

        public void Link(OubHackMS parent)
        {
            this.parent = parent;

            onLink();
        }
    }
}
