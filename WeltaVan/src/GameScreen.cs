/*
 * Keeps screens in a tree where each screen sits on an optional Back and holds at most one opaque
 * and one transparent cover, firing shown, hidden, active and inactive callbacks as covers change.
 * Covers are attached and detached through the cover setters or Pop, which also set the cover's
 * private Back. Visibility is found by walking back toward the root. The active screen is reached
 * by going to the root and then forward, preferring opaque covers. Each change records visibility
 * and the active screen first, then compares them afterwards to choose callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WeltaVan
{
    /// <summary>
    /// Some class used to represent the stack of screens the game is on.
    /// </summary>
    public class GameScreen : ScreenBase
    {
        public GameScreen(string name) : this()
        {
            _Name = name;
        }

        protected GameScreen()
        {
        }

        /// <summary>
        /// Posts a screens.active analytics event with the screen name before the base activation
        /// runs.
        /// </summary>
        protected override void OnActive()
        {
            new Analytic("screens.active")
            {
                { "name", Name }
            }.Post();
            base.OnActive();
        }

        /// <summary>
        /// Depth-first pre-order: this screen if self is true, then the opaque cover and everything
        /// above it, then the transparent cover and its subtree; recursion passes false because
        /// each cover was already yielded.
        /// </summary>
        private IEnumerable<GameScreen> ForwardTree(bool self = true)
        {
            if (self)
            {
                yield return this;
            }
            if (OpaqueCover != null)
            {
                yield return OpaqueCover;
                foreach (var item in OpaqueCover.ForwardTree(self: false))
                {
                    yield return item;
                }
            }
            if (TransparentCover != null)
            {
                yield return TransparentCover;
                foreach (var item in TransparentCover.ForwardTree(self: false))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Clears this screen's own covers through their setters before dropping Back, so removal
        /// cascades upward and each detached screen gets _OnRemoved, deepest first.
        /// </summary>
        private void _RemoveBack()
        {
            if (Back == null)
                throw new ProgrammingException("Tried to remove Back on {0} but there is none".FormatX(GetType()));

            if(TransparentCover != null) {
                TransparentCover = null;
            }
            if (OpaqueCover != null) {
                OpaqueCover = null;
            }
            _Back = null;
            _OnRemoved();
        }

        /// <summary>
        /// Only a fresh screen, with no Back and no covers, may be placed, so a populated stack
        /// cannot be grafted onto another screen.
        /// </summary>
        private void _AddBack(GameScreen back)
        {
            if (_Back != null) {
                throw new ProgrammingException("Tried to put {0} on top of {1} but it is already on top of {2}".FormatX(GetType(), back.GetType(), this._Back.GetType()));
            }
            if(OpaqueCover != null) {
                throw new ProgrammingException("Tried to put a {0} on a {1} but it already has contents: OpaqueCover={2}".FormatX(back.GetType(), GetType(), OpaqueCover.GetType()));
            }
            if (TransparentCover != null) {
                throw new ProgrammingException("Tried to put a {0} on a {1} but it already has contents: TransparentCover={2}".FormatX(back.GetType(), GetType(), TransparentCover.GetType()));
            }
            _Back = back;
            _OnAdded();
        }



        private GameScreen _Back;
        public GameScreen Back
        {
            get { return _Back; }
            // Only the cover add and remove paths assign this, so a parent's cover field and the
            // child's Back change in the same call.
            private set
            {
                if (value != null) {
                    _AddBack(value);
                }
                else {
                    _RemoveBack();
                }
            }
        }

        private void _AddOpaqueCover(GameScreen cover)
        {
            if(_OpaqueCover != null) {
                throw new ProgrammingException("Tried to put {0} opaquely on top of {1} but there is already {2} there".FormatX(cover.GetType(), GetType(), _OpaqueCover.GetType()));
            }
            // Captured before attaching, while the new cover is not yet in the tree; afterwards
            // this screen and its transparent branch report not visible.
            var restack = ForwardTree().Where(item => item.IsVisible()).ToArray();
            var oldActive = Active();

            _OpaqueCover = cover;
            cover.Back = this;
                       
            foreach (var item in restack) {
                item._OnHidden();
            }
            // Only true if this screen is on the active path; if it is a transparent cover of a
            // screen that also has an opaque cover, activity stays on that opaque branch.
            if(cover.IsActive()) {
                oldActive._OnInactive();
                cover._OnActive();
            }
        }

        private void _RemoveOpaqueCover()
        {
            var last = this._OpaqueCover;
            if(last == null) {
                throw new ProgrammingException("There already is no OpaqueCover on {0}".FormatX(GetType()));
            }
            // Captured while the cover is still attached, so the checks below see whether removal
            // revealed this screen or moved the active screen.
            var lastVisible = IsVisible();
            var oldActive = Active();

            _OpaqueCover = null;
            last.Back = null;

            if (!lastVisible && IsVisible())
            {
                this._OnShown();
                // False because this screen was just announced; only forward screens that are now
                // visible are shown.
                foreach (var sub in ForwardTree(self: false))
                {
                    if (sub.IsVisible())
                    {
                        sub._OnShown();
                    }
                }
            }

            var newActive = Active();
            if(!oldActive.Equals(newActive)) {
                oldActive._OnInactive();
                newActive._OnActive();
            }
        }

        private GameScreen _OpaqueCover;
        public GameScreen OpaqueCover
        {
            get { return _OpaqueCover; }
            set
            {
                if (value == null) {
                    _RemoveOpaqueCover();
                }
                else{
                    _AddOpaqueCover(value);
                }
            }
        }

        private void _AddTransparentCover(GameScreen cover)
        {
            if(_TransparentCover != null) {
                throw new ProgrammingException("Tried to put {0} transparently on top of {1} but there is already {2} there".FormatX(cover.Name, Name, _TransparentCover.Name));
            }
            var oldActive = Active();
            _TransparentCover = cover;
            cover.Back = this;
            // A transparent cover is visible exactly when the screen under it is, so it is shown
            // or hidden to match.
            if (IsVisible())
            {
                cover._OnShown();
                if (cover.IsActive())
                {
                    oldActive._OnInactive();
                    cover._OnActive();
                }
            }
            else {
                cover._OnHidden();
            }
        }
        private void _RemoveTransparentCover()
        {
            var last = this._TransparentCover;
            if(_TransparentCover == null) {
                throw new ProgrammingException("Don't do that");
            }
            var oldActive = Active();

            if (IsVisible())
            {
                last._OnHidden();
            }

            _TransparentCover.Back = null;
            _TransparentCover = null;
            // True only if this screen is now on the active path with no opaque cover; otherwise
            // the active screen lies elsewhere and is unchanged.
            if(IsActive()) {
                oldActive._OnInactive();
                _OnActive();
            }
        }
        private GameScreen _TransparentCover;
        public GameScreen TransparentCover
        {
            get { return _TransparentCover; }
            set
            {
                if (value != null) {
                    _AddTransparentCover(value);
                }
                else {
                    _RemoveTransparentCover();
                }
            }
        }

        /// <summary>
        /// The opaque cover wins, so Forwardmost and Active follow it over a transparent cover on
        /// the same screen.
        /// </summary>
        public GameScreen Forward {
            get
            {
                if(OpaqueCover != null)
                {
                    return OpaqueCover;
                }
                else {
                    return TransparentCover;
                }
            }
        }

        private GameScreen Backmost()
        {
            if (Back == null)
            {
                return this;
            }
            else {
                return Back.Backmost();
            }
        }

        private GameScreen Forwardmost()
        {
            if (Forward == null)
            {
                return this;
            }
            else
            {
                return Forward.Forwardmost();
            }
        }

        /// <summary>
        /// Searches only this screen and those above it, in ForwardTree order; screens behind are
        /// never examined, and null means none matched.
        /// </summary>
        public T Find<T>() where T : GameScreen
        { 
            foreach (var item in ForwardTree(self:true)) {
                if (item is T) {
                    return (T)item;
                }
            }
            return null;
        }

        /// <summary>
        /// Detaching through the matching cover setter also detaches everything above this screen
        /// and fires the callbacks.
        /// </summary>
        public virtual void Pop()
        {
            if (Back == null)
            {
                throw new ProgrammingException("Tried to pop a {0} with no back".FormatX(Name));
            }
            else if(this.Equals(Back.TransparentCover)) {
                //pop back's transparent cover (which is actually self), removing it.
                Back.TransparentCover = null;
            }
            else if(this.Equals(Back.OpaqueCover)) {
                Back.OpaqueCover = null;
            }
            else {
                throw new InvalidOperationException("{0} is not a cover of its back".FormatX(Name));
            }
            
        }

        public void PopSafe()
        {
            if(Back == null)
            {
                return;
            }
            Pop();
        }

        /// <summary>
        /// Example: root A with opaque B, B with transparent C; from any of them the root is A,
        /// then A to B to C, so C is active.
        /// </summary>
        public GameScreen Active()
        {
            return Backmost().Forwardmost();
        }

        public bool IsActive()
        {
            return Active().Equals(this);
        }

        /// <summary>
        /// Asked by a cover: a transparent cover shares this screen's visibility; for an opaque
        /// cover the question passes down, and reaching the root means visible.
        /// </summary>
        private bool WouldBeVisibleIfNot(GameScreen other)
        {
            if(other.Equals(TransparentCover)) {
                //I know im a transparent cover!
                return IsVisible();
            }
            //else go further up the tree
            if (Back == null)
            {
                //We are the backmost and the one asking for visibility if wasn't
                //me.
                return true;
            }
            return Back.WouldBeVisibleIfNot(this);
        }

        /// <summary>
        /// Example: root A with opaque B, B with transparent C: A is hidden by B, B is visible
        /// because A is the root, C is visible because B is.
        /// </summary>
        public bool IsVisible()
        {
            if (OpaqueCover != null)
            {
                return false;
            }
            if (Back == null)
            {
                return true;
            }
            return Back.WouldBeVisibleIfNot(this);
        }
    }
}
