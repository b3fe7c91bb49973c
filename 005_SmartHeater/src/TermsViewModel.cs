/*
 * Backs a screen that shows either the terms and conditions or the privacy policy as HTML and lets
 * the user accept or reject them. It starts with localized text and the terms tab marked.
 * InitializeAsync queues a main-thread load that replaces both texts with decoded content from the
 * terms service and refreshes CurrentContent; any failure is shown as a message. The two button
 * colours also record which document is selected, with black meaning selected. Accepting dismisses
 * the screen and then calls Accept. Rejecting asks for confirmation, then rejects, dismisses the
 * screen and logs out.
 */
using FenlaRo.SDK;
using FenlaRo.SDK.Contracts;
using NControl.Mvvm;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace SmartHeater
{
    public class TermsViewModel : BaseViewModel
    {
        #region Resources

        /// <summary>
        /// This localized text is what the show commands display until GetTermsAndPolicy replaces
        /// it, so tapping a tab before loading finishes shows this text.
        /// </summary>
        string termsConditionsContent = Localization.Strings.TermsAndConditionsContent;
        string privacyPolicyContent = Localization.Strings.PrivacyPolicyContent;

        #endregion

        #region Services

        ILoggingService _logger;
        ITermsService _terms;

        #endregion

        #region Constructor

        public TermsViewModel(ILoggingService logger, ITermsService terms)
        {
            _logger = logger;
            _terms = terms;

            // Terms starts as the selected tab. CurrentContent begins as an empty source, so
            // nothing is shown until the load finishes or a tab is tapped.
            TermsConditionsButtonColor = Color.Black;
            PrivacyPolicyButtonColor = ColorConstants.LightBlueTextColor;

            CurrentContent = new HtmlWebViewSource();
        }

        #endregion

        #region Initialization

        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();

            // InitializeAsync returns as soon as the work is queued. An exception from either
            // service call is caught here and its message is shown with an OK button.
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await GetTermsAndPolicy();
                }
                catch (Exception e)
                {
                    await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, e.Message, Localization.Strings.ButtonOk);
                }
            });
        }

        async Task GetTermsAndPolicy()
        {
            // The two calls run in sequence. If the second one fails, the terms text is already
            // updated while the privacy text keeps its previous value, and CurrentContent is left
            // unchanged.
            termsConditionsContent = await _terms.GetDecodedTermsConditions();
            privacyPolicyContent = await _terms.GetDecodedPrivacyPolicy();

            var browser = new HtmlWebViewSource();
            // The document whose button is marked is shown, as the user may have chosen one meanwhile.
            browser.Html = PrivacyPolicyButtonColor == Color.Black ? privacyPolicyContent : termsConditionsContent;
            CurrentContent = browser;
        }

        #endregion

        #region Properties

        [OnMessage(typeof(BackButtonInvokedMessage))]
        public ICommand OnBackButtonPressed => GetOrCreateCommand<BackButtonInvokedMessage>((arg) =>
        {
            // A back press closes this screen only when the current page is a TermsView and
            // CloseCommand can run; otherwise the press is ignored.
            if (arg.CurrentPage is TermsView && CloseCommand.CanExecute(null))
                CloseCommand.Execute(null);
        });

        public string Name
        {
            get { return GetValue<string>(); }
            set { SetValue(value); }
        }

        #endregion

        #region Commands

        public AsyncCommandBase AcceptTermsCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            // The screen is dismissed before Accept runs, so a failure in Accept happens after the
            // view is already gone.
            await MvvmApp.Current.Presenter.DismissViewModelAsync();

            await _terms.Accept();
        });

        public AsyncCommandBase RejectTermsCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            var yes = await MvvmApp.Current.Presenter.ShowMessageAsync(Localization.Strings.AppName, Localization.Strings.ConfirmRejectTermsAndConditions, Localization.Strings.ButtonYes, Localization.Strings.ButtonNo);
            // Answering No leaves everything as it was. Answering Yes runs Reject, then dismisses
            // the screen, then logs out, in that order.
            if (yes)
            {
                await _terms.Reject();

                await MvvmApp.Current.Presenter.DismissViewModelAsync();

                await FenlaRoManager.Current.Authentication.LogoutAsync();
            }
        });

        public AsyncCommandBase ShowTermsConditionsCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            // Both colours are set as a pair so exactly one tab is black. GetTermsAndPolicy reads
            // PrivacyPolicyButtonColor to decide which text to show after loading.
            TermsConditionsButtonColor = Color.Black;
            PrivacyPolicyButtonColor = ColorConstants.LightBlueTextColor;

            var browser = new HtmlWebViewSource();
            browser.Html = termsConditionsContent;
            CurrentContent = browser;
        });

        public AsyncCommandBase ShowPrivacyPolicyCommand => GetOrCreateCommandAsync(async (arg) =>
        {
            TermsConditionsButtonColor = ColorConstants.LightBlueTextColor;
            PrivacyPolicyButtonColor = Color.Black;

            var browser = new HtmlWebViewSource();
            browser.Html = privacyPolicyContent;
            CurrentContent = browser;
        });

        #endregion

        #region Binding Properties

        /// <summary>
        /// Black means this tab is selected and light blue means it is not; the Show commands
        /// always flip this and PrivacyPolicyButtonColor together.
        /// </summary>
        public Color TermsConditionsButtonColor
        {
            get { return GetValue<Color>(); }
            set { SetValue(value); }
        }

        public Color PrivacyPolicyButtonColor
        {
            get { return GetValue<Color>(); }
            set { SetValue(value); }
        }

        public HtmlWebViewSource CurrentContent
        {
            get { return GetValue<HtmlWebViewSource>(); }
            set { SetValue(value); }
        }

        #endregion
    }
}
