namespace SmartHeater.Droid
{
    using NControl.Mvvm;
    using NControl.Mvvm.Droid;

    using FenlaRo.SDK.Droid;

    using Android.App;

    using FenlaRo.SDK.Contracts;

    using System.Threading.Tasks;

    /// <summary>
    /// Defines the <see cref="SmartHeaterDroidPlatform" />.
    /// </summary>
    public class SmartHeaterDroidPlatform : DroidPlatform
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHeaterDroidPlatform"/> class.
        /// </summary>
        /// <param name="activity">The activity<see cref="Activity"/>.</param>
        public SmartHeaterDroidPlatform(Activity activity)
            : base(activity)
        {
            // Hands the activity to the FenlaRo platform type before Initialize registers an
            // instance of it.
            FenlaRoDroidPlatform.SetMainActivity(activity);
        }

        /// <summary>
        /// The Initialize.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            Container.RegisterSingleton<ILoggingProvider, DroidConsoleOutLoggingProvider>();
            Container.RegisterSingleton<FenlaRo.SDK.ITaskProvider, DroidTaskProvider>();
            Container.Register<IRepositoryPlatform, DroidRepositoryPlatform>();
            Container.Register<SmartHeater.Services.ICultureInfo, CultureInfoService>();

            // Registers a ready-made instance, not a type to construct.
            Container.Register<FenlaRo.SDK.IFenlaRoPlatform, FenlaRoDroidPlatform>(new FenlaRoDroidPlatform());
        }
    }

    /// <summary>
    /// Defines the <see cref="DroidRepositoryPlatform" />.
    /// </summary>
    public class DroidRepositoryPlatform : IRepositoryPlatform
    {
        /// <summary>
        /// The InitializeAsync.
        /// </summary>
        /// <returns>The <see cref="Task"/>.</returns>
        public Task InitializeAsync()
        {
            PlaceManager.Current.Container.RegisterSingleton<ILoggingProvider, DroidConsoleOutLoggingProvider>();
            PlaceManager.Current.Container.RegisterSingleton<IRepositoryDictionaryProvider, DroidRepositoryDictionaryProvider>();
            // Always returns an already completed task, because the registrations above run
            // synchronously.
            return Task.FromResult(true);
        }
    }
}
