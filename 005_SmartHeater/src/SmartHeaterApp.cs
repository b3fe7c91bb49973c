using FenlaRo.SDK.Contracts;
using FenlaRo.SDK.Services;
using NControl.Mvvm;
using SmartHeater.Localization;
using SmartHeater.Services;
using Xamarin.Forms;

namespace SmartHeater
{
    /// <summary>
    /// The shared app the platform loads: the platform registers its own parts (IFenlaRoPlatform,
    /// IRepositoryPlatform, ILoggingProvider, ITaskProvider), the app its services; the main page is
    /// the place list in a navigation page behind a flyout. Sleep and resume are published to the
    /// view models.
    /// </summary>
    public class SmartHeaterApp : MvvmApp
    {
        public SmartHeaterApp(IMvvmPlatform platform)
            : base(platform)
        {
            var logging = new LoggingService();
            _ = logging.AddProviderAsync(Container.Resolve<ILoggingProvider>());

            Container.Register<ILoggingService, LoggingService>(logging);
            Container.RegisterSingleton<ITermsService, TermsService>();
            Container.RegisterSingleton<IHeaterService, HeaterService>();
            Container.RegisterSingleton<ISmartHeaterPreferences, SmartHeaterPreferences>();
            Container.RegisterSingleton<ICacheManager, CacheManager>();
            Container.RegisterSingleton<ILinkUpManager, LinkUpManager>();
            Strings.Culture = new System.Globalization.CultureInfo(Container.Resolve<ICultureInfo>().GetLanguage());

            MainPage = new MasterDetailPage
            {
                Master = new ContentPage { Title = Strings.AppName },
                Detail = new NavigationPage(new PlaceCollectionView())
            };
        }

        protected override void OnSleep()
        {
            MessageHub.Publish(new SleepMessage());
        }

        protected override void OnResume()
        {
            MessageHub.Publish(new ResumeMessage());
        }
    }
}
