/*
 * Renders masterPage, a tabbed page, as a set of Forms page views above a BottomBar from the
 * BottomNavigationBar library. When an element is attached, the bar is built from the child pages
 * and the first child is loaded. Each tab click then runs through ShowPage and
 * LoadPageContent(Page), which hides the previous page's view and shows, or on first visit
 * creates, the next one. Page renderers stay alive after first use and only switch between Visible
 * and Gone until ClearElement disposes them together with the bar. OnLayout places the bar at the
 * bottom and sizes only the current page to the space left.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using BottomNavigationBar;
using BottomNavigationBar.Listeners;
using TheBalancer;
using TheBalancer.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;
using Object = Java.Lang.Object;

[assembly: ExportRenderer(typeof(masterPage), typeof(TheBalancer.Droid.Renderers.TabbedPageRenderer))]
namespace TheBalancer.Droid.Renderers
{
    internal class TabbedPageRenderer : VisualElementRenderer<masterPage>, IOnTabClickListener
    {
        #region Constructors

        public TabbedPageRenderer()
        {
            // With AutoPackage off, the base renderer adds no views for the child pages;
            // LoadCurrentPage adds them instead.
            AutoPackage = false;
        }

        #endregion Constructors

        #region Fields

        private BottomBar _bottomBar;
        /// <summary>
        /// -1 matches no tab, so the first ShowPage call loads a page instead of popping to root.
        /// </summary>
        private int _lastSelectedTabIndex = -1;

        /// <summary>
        /// Page whose view is currently visible; null before the first load and after ClearElement.
        /// </summary>
        Page _currentPage;

        #endregion Fields

        #region Public Methods

        public void OnTabSelected(int position)
        {
            LoadPageContent(position);
        }

        public void OnTabReSelected(int position)
        {
            // A tap on the active tab takes the same path, and ShowPage turns it into a pop to
            // root.
            LoadPageContent(position);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnElementChanged(ElementChangedEventArgs<masterPage> e)
        {
            base.OnElementChanged(e);

            // The old element's page views and bar are torn down before the new element's bar is
            // built.
            if (e.OldElement != null)
            {
                ClearElement(e.OldElement);
            }

            if (e.NewElement != null)
            {
                InitializeElement(e.NewElement);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearElement(Element);
            }

            base.Dispose(disposing);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (Element == null)
            {
                return;
            }

            // l, t, r and b are pixel edges given by the parent.
            int width = r - l;
            int height = b - t;

            int tabHeight;
            _bottomBar.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost));

            // measure again to fix strange re-measure bug in BottomNavigation in some cases
            _bottomBar.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.Exactly), MeasureSpec.MakeMeasureSpec(_bottomBar.ItemContainer.MeasuredHeight, MeasureSpecMode.Exactly));
            tabHeight = _bottomBar.ItemContainer.MeasuredHeight;

            // The bar takes the bottom tabHeight pixels across the full width.
            _bottomBar.Layout(0, height - tabHeight, width, height);

            float density = Android.Content.Res.Resources.System.DisplayMetrics.Density;
            // Forms layout uses density-independent units. For example, with width 1080, height
            // 1920, a bar of 168 and density 3, the page gets 360 by 584.
            var formWidth = width / density;
            var formHeight = (height - tabHeight) / density;


            // Only the visible page is measured and laid out; hidden pages keep their last layout.
            if (_currentPage != null)
            {
                IVisualElementRenderer renderer = Platform.GetRenderer(_currentPage);

                renderer.Element.Measure(formWidth, formHeight, MeasureFlags.None);
                renderer.Element.Layout(new Rectangle(0, 0, formWidth, formHeight));

                renderer.UpdateLayout();
            }
        }

        #endregion Protected Methods

        #region Private Methods

        void InitializeElement(masterPage element)
        {
            PopulateChildren(element);
        }

        void PopulateChildren(masterPage element)
        {
            // A bar left from an earlier population is detached before the new one replaces it.
            _bottomBar?.RemoveFromParent();

            _bottomBar = CreateBottomBar(element.Children);

            AddView(_bottomBar);

            // Loads the first child and sets _lastSelectedTabIndex to 0.
            LoadPageContent(0);
        }

        void ClearElement(masterPage element)
        {
            // Every page visited keeps its renderer and view here, hidden or shown.
            foreach (Page page in element.Children)
            {
                IVisualElementRenderer currentRenderer = Platform.GetRenderer(page);

                if (currentRenderer != null)
                {
                    // Each view is detached from this layout before it is disposed.
                    currentRenderer.View.RemoveFromParent();
                    currentRenderer.View.Dispose();
                    currentRenderer.Dispose();
                    _currentPage = null;
                }
            }

            if (_bottomBar != null)
            {
                _bottomBar.RemoveFromParent();
                _bottomBar.Dispose();
                _bottomBar = null;
            }
        }

        BottomBar CreateBottomBar(System.Collections.Generic.IEnumerable<Page> pages)
        {
            BottomBar bar = new BottomBar(Context);
            bar.SetOnTabClickListener(this);
            // These library options are set before the items are added.
            bar.UseFixedMode();
            bar.NoTabletGoodness();

            PopulateBottomBarItems(bar, pages);

            // The item background comes from Skin.navyBlue, and the active tab colour comes from
            // the element's BarTextColor.
            bar.ItemContainer.SetBackgroundColor(Skin.navyBlue.ToAndroid());
            bar.SetActiveTabColor(Element.BarTextColor.ToAndroid());

            return bar;
        }

        void PopulateBottomBarItems(BottomBar bar, System.Collections.Generic.IEnumerable<Page> pages)
        {
            // A page gets no tab when its own name scope resolves "Recipe" to that page. The
            // others keep their order, and each tab shows the page Title and the page Icon, looked
            // up by name as a drawable.
            var items = pages.Where(o => o.FindByName<Page>("Recipe") != o).Select(x => new BottomBarTab(ResourceManager.GetDrawable(Context.Resources, (string)x.Icon), x.Title));
            bar.SetItems(items.ToArray());
        }

        void LoadPageContent(int position)
        {
            ShowPage(position);
        }

        void ShowPage(int position)
        {
            // Choosing a different tab switches the page. Choosing the same tab again starts a pop
            // of that page's navigation stack to its root, without waiting for it.
            if (position != _lastSelectedTabIndex)
            {
                // position indexes Element.Children directly.
                Element.CurrentPage = Element.Children[position];

                if (Element.CurrentPage != null)
                {
                    LoadPageContent(Element.CurrentPage);
                }
            }
            else
            {
                Element.CurrentPage.Navigation.PopToRootAsync();
            }

            _lastSelectedTabIndex = position;
        }

        void LoadPageContent(Page page)
        {
            // The old page must be hidden and sent Disappearing before _currentPage changes,
            // because UnloadCurrentPage works on that field.
            UnloadCurrentPage();
            _currentPage = page;
            LoadCurrentPage();
            Element.CurrentPage = _currentPage;
        }

        void LoadCurrentPage()
        {
            var childRenderer = Platform.GetRenderer(_currentPage);

            // On a first visit a renderer is created, registered with the page and added as a
            // child view. Later visits reuse it, and only BaseContentPage pages get SendAppearing.
            if (childRenderer == null)
            {
                childRenderer = Platform.CreateRenderer(_currentPage);
                Platform.SetRenderer(_currentPage, childRenderer);

                AddView(childRenderer.View);
            }
            else
            {
                (_currentPage as BaseContentPage)?.SendAppearing();
            }

            childRenderer.View.Visibility = ViewStates.Visible;
        }

        void UnloadCurrentPage()
        {
            // Before the first load there is nothing to hide.
            if (_currentPage == null) return;

            (_currentPage as BaseContentPage)?.SendDisappearing();

            var childRenderer = Platform.GetRenderer(_currentPage);

            if (childRenderer != null)
            {
                // Gone, unlike Invisible, takes the hidden view out of layout as well as out of
                // sight.
                childRenderer.View.Visibility = ViewStates.Gone;
            }
        }

        #endregion Private Methods
    }
}
