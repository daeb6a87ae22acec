using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    /// <summary>
    /// Named screen with the lifecycle hooks that GameScreen drives. Each _OnX dispatcher runs
    /// the matching OnX, which subclasses override; the base OnX forwards the event to the
    /// compositions (the parts added with AddComposition, in the order they were added), so the
    /// parts get it where an override calls base.
    /// </summary>
    public abstract class ScreenBase
    {
        protected string _Name;
        /// <summary>
        /// The name given to the screen, else its type's.
        /// </summary>
        public string Name { get { return _Name ?? GetType().Name; } }

        private readonly List<ScreenBase> Compositions = new List<ScreenBase>();
        /// <summary>
        /// The screen this one is a composition of; null for a screen that is not a part.
        /// </summary>
        private ScreenBase Host;

        protected internal void _OnActive()   { OnActive(); }
        protected internal void _OnInactive() { OnInactive(); }
        protected internal void _OnShown()    { OnShown(); }
        protected internal void _OnHidden()   { OnHidden(); }
        protected internal void _OnAdded()    { OnAdded(); }
        protected internal void _OnRemoved()  { OnRemoved(); }

        protected virtual void OnActive()   { foreach (var c in Compositions) c._OnActive(); }
        protected virtual void OnInactive() { foreach (var c in Compositions) c._OnInactive(); }
        protected virtual void OnShown()    { foreach (var c in Compositions) c._OnShown(); }
        protected virtual void OnHidden()   { foreach (var c in Compositions) c._OnHidden(); }
        protected virtual void OnAdded()    { foreach (var c in Compositions) c._OnAdded(); }
        protected virtual void OnRemoved()  { foreach (var c in Compositions) c._OnRemoved(); }

        /// <summary>
        /// Public, so a helper can compose parts into a screen it is given. The part then gets
        /// every lifecycle event of this screen.
        /// </summary>
        public void AddComposition(ScreenBase composition)
        {
            composition.Host = this;
            Compositions.Add(composition);
        }

        /// <summary>
        /// The first composition of type T, or null when there is none.
        /// </summary>
        public T Composition<T>() where T : ScreenBase
        {
            return Compositions.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The GameScreen that hosts this part, through any nesting of compositions; a GameScreen
        /// that is not a part is its own.
        /// </summary>
        public GameScreen Parent()
        {
            return Host != null ? Host.Parent() : this as GameScreen;
        }
    }
}
