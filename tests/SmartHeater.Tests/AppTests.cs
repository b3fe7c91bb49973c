/*
 * Drives the app end to end through the shared CloudFixture. xUnit builds a new instance for each
 * test: its InitializeAsync wakes the place store that the fixture left paused after signing in,
 * and DisposeAsync returns the screen to the place list and pauses the store again. Screens are
 * read back as text from the fixture's Screen, and Shows polls until the expected text appears.
 * QuietAsync waits until the reloads under way have finished before a sign-out, so that late
 * updates cannot refill the list. The tests cover sign-in and sign-out, the terms page, the back
 * key, sleep and resume of push updates, and what the Android renderers write to the output.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android;
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using SmartHeater.Localization;
using Xamarin.Forms;
using Xunit;

namespace SmartHeater.Tests
{
    /// <summary>
    /// The app as the phone's host runs it: from MainActivity, through the typed screen.
    /// </summary>
    [Collection("Cloud")]
    public class AppTests : IAsyncLifetime
    {
        /// <summary>
        /// This fixture belongs to the Cloud collection, so its cloud, its app and its signed-in
        /// user carry over from one test to the next.
        /// </summary>
        private readonly CloudFixture _app;

        public AppTests(CloudFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// The fixture's InitializeAsync ends with OnPausedAsync, so each test has to wake the
        /// store before it can see reloads.
        /// </summary>
        public Task InitializeAsync() => PlaceManager.Current.OnResumeAsync();

        public Task DisposeAsync()
        {
            // Home runs first and cancels any alert that a failed test left, then steps back to
            // the place list; the store is then paused again, as the fixture first left it.
            _app.Home();
            return PlaceManager.Current.OnPausedAsync();
        }

#pragma warning disable CS0618
        private static MasterDetailPage Main => (MasterDetailPage)Application.Current.MainPage;
#pragma warning restore CS0618

        /// <summary>
        /// This is the place list's view model, bound to the root page of the navigation page that
        /// forms the detail.
        /// </summary>
        private static PlaceCollectionViewModel Places => (PlaceCollectionViewModel)((NavigationPage)Main.Detail).RootPage.BindingContext;

        [Fact]
        public void Start_ShowsSignInOverThePlaceList_AsksForLocationAndSetsTheLanguage()
        {
            // FirstScreen is the screen the fixture captured at "wait Sign in", before it tapped
            // anything.
            Assert.StartsWith("=== AuthenticateViewModel", _app.FirstScreen);
            Assert.Contains("button: SIGN IN", _app.FirstScreen);
            // The sign-in page is shown over the place list, which stays the detail root beneath
            // it.
            Assert.IsType<PlaceCollectionView>(((NavigationPage)Main.Detail).RootPage);
            // The host granted the location request, and it was the first permission request it
            // recorded.
            Assert.Contains("permission request 1: android.permission.ACCESS_FINE_LOCATION -> granted", _app.Output.ToString());
            Assert.Equal(HostSettings.Language, Strings.Culture.Name);
        }

        [Fact]
        public async Task SignOut_ClearsThePlaces_AndSigningInBringsThemBack()
        {
            // The new place appears on the list, and QuietAsync then lets the reloads that the
            // creation started finish, so that a late update cannot bring the place back after the
            // logout.
            await PlaceManager.Current.CreatePlace("Villa");
            _app.Shows("item: VILLA");
            await CloudFixture.QuietAsync();

            await FenlaRoManager.Current.Authentication.LogoutAsync();
            _app.Shows("=== AuthenticateViewModel");
            // The logout empties the list's collection, not only what the screen shows.
            Assert.Empty(Places.Places);

            // Signing in again reloads from the cloud, which still holds the place.
            _app.Shows("item: VILLA", "tap Sign in");
        }

        [Fact]
        public async Task Terms_AreShownWhenNotAccepted_RejectSignsOutAndAcceptReachesThePlaces()
        {
            var terms = FenlaRoManager.Current.Container.GetInstance<ITermsService>();
            // Rejecting the terms first means the next sign-in meets the terms page instead of the
            // place list.
            await terms.Reject();
            await FenlaRoManager.Current.Authentication.LogoutAsync();

            _app.Shows("web: FenlaRo terms and conditions", "tap Sign in");
            _app.Shows("web: FenlaRo privacy policy", "tap Privacy policy");
            // Reject asks for confirmation in an alert; cancelling it keeps the terms page open.
            _app.Screen.Command("tap Reject");
            Assert.StartsWith("=== TermsViewModel", _app.Screen.Command("cancel"));
            _app.Screen.Command("tap Reject");
            // Confirming the rejection signs the user out, and the cloud then records the terms as
            // not accepted.
            _app.Shows("=== AuthenticateViewModel", "accept");
            Assert.False(await terms.Check());

            _app.Screen.Command("tap Sign in");
            // Signing in again shows the terms page again, and accepting it leaves the place list
            // on screen with the terms now accepted.
            _app.Shows("=== PlaceCollectionViewModel", "tap Accept");
            Assert.True(await terms.Check());
        }

        [Fact]
        public async Task Terms_AFailedLoadIsShown()
        {
            // The view model is built outside navigation, with the logging service taken from
            // NControl's container and a terms service whose every call fails.
            var terms = new TermsViewModel(NControl.Mvvm.Container.Resolve<ILoggingService>(), new UnreachableTerms());
            await terms.InitializeAsync();

            // The exception's message is shown in an alert titled with the app's name.
            _app.Shows("alert: SmartHeater: The terms service cannot be reached.");
            _app.Shows("=== PlaceCollectionViewModel", "accept");
        }

        /// <summary>A terms service on a network that fails.</summary>
        private class UnreachableTerms : ITermsService
        {
            /// <summary>
            /// Every member fails with the same HttpRequestException, so whichever call the view
            /// model makes first yields this message.
            /// </summary>
            private static Task<T> Fail<T>() => Task.FromException<T>(new System.Net.Http.HttpRequestException("The terms service cannot be reached."));
            public Task<bool> Check() => Fail<bool>();
            public Task<Newtonsoft.Json.Linq.JObject> GetTermsAndPolicyStruct() => Fail<Newtonsoft.Json.Linq.JObject>();
            public Task<bool> Accept() => Fail<bool>();
            public Task<bool> Reject() => Fail<bool>();
            public Task<string> GetDecodedTermsConditions() => Fail<string>();
            public Task<string> GetDecodedPrivacyPolicy() => Fail<string>();
        }

        [Fact]
        public async Task Back_ClosesTheMenu_OrGoesBackFromAPlace()
        {
            await PlaceManager.Current.CreatePlace("Chalet");
            // The menu opens the flyout, whose header reads SmartHeater, and back closes it rather
            // than leaving the app.
            Assert.StartsWith("=== SmartHeater", _app.Screen.Command("menu"));
            Assert.StartsWith("=== PlaceCollectionViewModel", _app.Screen.Command("back"));

            // A place opens on its own page, which carries the Add room button; back then returns
            // to the list.
            _app.Shows("button: ADD ROOM", "tap Chalet");
            Assert.StartsWith("=== PlaceCollectionViewModel", _app.Screen.Command("back"));
        }

        [Fact]
        public async Task SleepAndResume_PauseAndResumeTheUpdates()
        {
            // Sleeping first stops the SDK's push updates and then detaches the place store, but
            // only the store's detachment is waited for.
            _app.Screen.Command("sleep");
            // The app's sleep first stops the SDK's push updates, then detaches the place store; the store is let detach.
            var groupUpdated = typeof(FenlaRoManager).GetField(nameof(FenlaRoManager.GroupUpdated), BindingFlags.NonPublic | BindingFlags.Instance);
            // GroupUpdated is a non-public event field, so it is read through reflection; a null
            // list with no handlers also counts as detached, because of the != true.
            await CloudFixture.EventuallyAsync(() => ((Delegate)groupUpdated.GetValue(FenlaRoManager.Current))?.GetInvocationList().Any(d => d.Target == PlaceManager.Current) != true);
            var group = await FenlaRoManager.Current.AddNewGroup("Bungalow", null);
            // A group added while the store sleeps does not reach the list.
            Assert.DoesNotContain("item: BUNGALOW", _app.Screen.Show());

            _app.Screen.Command("resume");
            // Once the app has resumed, a rename that keeps the name unchanged is enough to bring
            // the group onto the list.
            await FenlaRoManager.Current.UpdateGroupNameAsync(group);
            _app.Shows("item: BUNGALOW");
        }

        [Fact]
        public async Task ThePlaceListInitializedAgain_AsksForSignInOnceOnSignOut()
        {
            // InitializeAsync runs a second time on the UI thread, as a repeated initialization of
            // the list would.
            await Android.App.UiThread.Run(() => Places.InitializeAsync());
            await CloudFixture.QuietAsync();

            await FenlaRoManager.Current.Authentication.LogoutAsync();
            _app.Shows("=== AuthenticateViewModel");
            // A single tap reaches the place list, so the second initialization stacked no second
            // sign-in page.
            _app.Shows("=== PlaceCollectionViewModel", "tap Sign in");
        }

        [Fact]
        public async Task Renderers_RunOnShownElements_AndWriteTheirDrawingAndColours()
        {
            await PlaceManager.Current.CreatePlace("Lodge");
            // Opening a place and going back makes its cells and switch render, so the renderers
            // write to the output.
            _app.Screen.Command("tap Lodge");
            _app.Screen.Command("back");

            var output = _app.Output.ToString();
            Assert.Contains("render CellGradient with GradientGridRenderer", output);
            // The backreference ties the gradient's end to the drawn height: a top-to-bottom grid
            // drawn 300x40 paints from (0,0) to (0,40).
            Assert.Matches(@"draw GradientGridRenderer \d+x(\d+): paint linear gradient \(0,0\)-\(0,\1\) #119B9B9B to #FFFFFFFF Mirror, dither", output);
            var leftRight = new SmartHeater.Controls.GradientGrid { Orientation = SmartHeater.Controls.GradientOrientation.LeftRight };
            // A left-to-right grid laid out at 300 by 40 moves the end point to the width, which
            // gives (0,0)-(300,0).
            leftRight.Layout(new Rectangle(0, 0, 300, 40));
            new SmartHeater.Droid.GradientGridRenderer().SetElement(leftRight);
            Assert.Contains("draw GradientGridRenderer 300x40: paint linear gradient (0,0)-(300,0)", _app.Output.ToString());
            // The thumb may be drawn in any of the three listed colours, while the track colour is
            // fixed.
            Assert.Matches(@"render Switch with CustomSwitchRenderer\n  switch thumb: colour #FF(8C8C8C|F4BF42|006600) SrcAtop\n  switch track: colour #FF646464", output);
        }
    }
}
