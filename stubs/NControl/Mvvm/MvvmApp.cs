// Replacement of NControl.Mvvm written for this project (the package is not served by the registry): the app base.
using System;
using System.Linq;
using Xamarin.Forms;

namespace NControl.Mvvm
{
    /// <summary>
    /// The platform head's part (DroidPlatform on Android): Initialize registers the platform's services in
    /// the Container. MvvmApp calls it once, from its constructor.
    /// </summary>
    public interface IMvvmPlatform
    {
        void Initialize();
    }

    /// <summary>
    /// Base of the app's Application class. The constructor makes the app MvvmApp.Current, registers the
    /// message hub and the presenter in the Container and runs the platform's Initialize; the derived
    /// constructor then registers the app's services and sets MainPage (a NavigationPage, or a
    /// MasterDetailPage whose Detail is one). The root view's view model is initialized when the page appears
    /// or when the application starts, whichever comes first.
    /// </summary>
    public abstract class MvvmApp : Application
    {
        protected MvvmApp(IMvvmPlatform platform)
        {
            Current = this;
            Container.Register<IMessageHub, MessageHub>(new MessageHub());
            Container.Register<IPresenter, Presenter>(new Presenter());
            platform?.Initialize();
        }

        public static new MvvmApp Current { get; private set; }

        public IPresenter Presenter => Container.Resolve<IPresenter>();

        public IMessageHub MessageHub => Container.Resolve<IMessageHub>();

        protected override void OnStart()
        {
            base.OnStart();
            foreach (var page in RootPages(MainPage))
                if (page.BindingContext is BaseViewModel viewModel)
                    ViewModelStarter.Start(viewModel);
        }

        static System.Collections.Generic.IEnumerable<Page> RootPages(Page page)
        {
            switch (page)
            {
                case null: return Enumerable.Empty<Page>();
                case NavigationPage navigation: return navigation.Navigation.NavigationStack.Take(1);
#pragma warning disable CS0618
                case MasterDetailPage masterDetail: return RootPages(masterDetail.Master).Concat(RootPages(masterDetail.Detail));
#pragma warning restore CS0618
                case FlyoutPage flyout: return RootPages(flyout.Flyout).Concat(RootPages(flyout.Detail));
                default: return new[] { page };
            }
        }
    }
}
