namespace WeltaVan
{
    /// <summary>
    /// Named screen with the lifecycle hooks that GameScreen drives. Each _OnX dispatcher runs
    /// the matching OnX, which subclasses override.
    /// </summary>
    public abstract class ScreenBase
    {
        protected string _Name;
        public string Name { get { return _Name; } }

        protected internal void _OnActive()   { OnActive(); }
        protected internal void _OnInactive() { OnInactive(); }
        protected internal void _OnShown()    { OnShown(); }
        protected internal void _OnHidden()   { OnHidden(); }
        protected internal void _OnAdded()    { OnAdded(); }
        protected internal void _OnRemoved()  { OnRemoved(); }

        protected virtual void OnActive()   { }
        protected virtual void OnInactive() { }
        protected virtual void OnShown()    { }
        protected virtual void OnHidden()   { }
        protected virtual void OnAdded()    { }
        protected virtual void OnRemoved()  { }
    }
}
