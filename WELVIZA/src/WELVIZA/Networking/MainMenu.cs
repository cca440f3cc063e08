/*
 * Drives the login screen. It switches between the choose, login, register, continue and two error
 * views. It runs login or registration through AuthenticateRequestHelper, then loads saves and
 * managers before handing over to the game. Start wires every view callback and then picks the
 * first view from the network manager's last error and any stored login data. Input is gated
 * through the GraphicRaycaster. The same flag backs StillLoading for the screen lock. A
 * CancellationTokenSource lets CheckError stop a game start that is still in progress.
 */
using System.Collections;
using System.Threading;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA.Architecture;
using WELVIZA.Networking.Helpers;
using WELVIZA.ScreenLock;
using SolroLix.Extensions;

namespace WELVIZA.Networking
{
    public class MainMenu : BaseMonoBehaviour, IScreenLocker
    {
        [SerializeField] private GraphicRaycaster _graphicRaycaster;
        [SerializeField] private MainMenuManager _manager;
        [SerializeField] private ChooseView _chooseView;
        [SerializeField] private ContinueView _continueView;
        [SerializeField] private LoginView _loginView;
        [SerializeField] private RegisterView _registerView;
        [SerializeField] private ErrorView _underMaintainView;
        [SerializeField] private ErrorView _logOutView;

        private AuthenticateRequestHelper _helper;
        private AuthenticationView _currentView;

        CancellationTokenSource _startCancellationToken;
        private bool _isLoading;


        /// <summary>
        /// Input stays off for a fixed two seconds before the callbacks are wired. A click during
        /// that wait cannot reach a view whose actions are not yet set.
        /// </summary>
        private IEnumerator Start()
        {
            this.BlockScreenForLoading();

            CanInput(false);

            yield return new WaitForSeconds(2f);

            var authenticationController = SolroLix.Helpers.SingletonMonoBehaviour<WELVIZANetworkManagerHolder>.Instance.GetAuthenticationController();
            _helper = new AuthenticateRequestHelper();
            _continueView.LogOutAction = LogOut;
            _continueView.ContinueAction = StartGame;
            _loginView.StartAction = LogIn;
            _loginView.BackAction = ReturnToChooseView;
            _registerView.StartAction = Register;
            _registerView.BackAction = ReturnToChooseView;
            _logOutView.Continue = () => SwitchView(_loginView);
            _chooseView.LoginAction = () => SwitchView(_loginView);
            _chooseView.RegisterAction = () => SwitchView(_registerView);

            CanInput(true);

            var networkController = SolroLix.Helpers.SingletonMonoBehaviour<WELVIZANetworkManagerHolder>.Instance.GetNetworkManager();

            var lastError = networkController.GetLastError();

            // A stored error takes priority. The continue view is not shown even when login data
            // exists.
            if (CheckError(lastError)) yield break;

            if (authenticationController.HasLoginData())
            {
                SwitchView(_continueView);
                yield break;
            }

            SwitchView(_chooseView);
        }

        /// <summary>
        /// Always cancels any pending game start and re-enables input first, even when the error is
        /// NONE. Under maintenance shows the maintenance view. Every other non-NONE value shows the
        /// logout view, and values not listed in the switch leave the text null.
        /// </summary>
        public bool CheckError(WELVIZANetworkManager.ServerErrorTypes existError)
        {
            StopStartingGame();
            string text = null;

            switch (existError)
            {
                case WELVIZANetworkManager.ServerErrorTypes.NONE:
                    return false;
                case WELVIZANetworkManager.ServerErrorTypes.not_authenticated:
                    text = "Требуется авторизация";
                    break;
                case WELVIZANetworkManager.ServerErrorTypes.login_reauthenticate:
                    text = "В аккаунт вошли на другом устройстве";
                    break;
                case WELVIZANetworkManager.ServerErrorTypes.under_maintenance:
                    text = "Ведутся технические работы";
                    break;
            }

            var errorView = existError == WELVIZANetworkManager.ServerErrorTypes.under_maintenance ? _underMaintainView : _logOutView;

            SwitchView(errorView);

            errorView.SetErrorText(text);

            return true;
        }

        /// <summary>
        /// Exactly one of the six views ends up active, and all others are hidden. A component that
        /// is not an AuthenticationView clears _currentView, so later form errors have no view to
        /// go to.
        /// </summary>
        private void SwitchView(Component component)
        {
            if (component is AuthenticationView view)
            {
                _currentView = view;
            }
            else
            {
                _currentView = null;
            }

            _loginView.gameObject.SetActive(_loginView == component);
            _continueView.gameObject.SetActive(_continueView == component);
            _registerView.gameObject.SetActive(_registerView == component);
            _chooseView.gameObject.SetActive(_chooseView == component);
            _underMaintainView.gameObject.SetActive(_underMaintainView == component);
            _logOutView.gameObject.SetActive(_logOutView == component);
        }

        private void LogOut()
        {
            _manager.OnClickExit();
            SwitchView(_chooseView);
        }

        /// <summary>
        /// The message is tried first as a network error type, which may switch views. If that
        /// fails, it is tried as a form error shown on the current view. A message matching neither
        /// only re-enables input.
        /// </summary>
        private void CheckFailure(ZALVIVIA.Networking.ServerError serverError)
        {
            CanInput(true);

            if (System.Enum.TryParse(serverError.message, out WELVIZANetworkManager.ServerErrorTypes errorTypes))
            {
                CheckError(errorTypes);
                return;
            }

            if (System.Enum.TryParse(serverError.message, out AuthenticateError errors))
            {
                _currentView.ShowError(errors);
            }
        }

        private void LogIn(Authentication.Bearer.ILoginData loginData)
        {
            CanInput(false);
            _helper.Login(loginData, StartGame, CheckFailure);
        }

        private void Register(Authentication.Bearer.IRegisterNewUserData loginData)
        {
            CanInput(false);

            _helper.Register(loginData, StartGame, CheckFailure);
        }

        /// <summary>
        /// The login answer itself is not used. Login data reaches the controller inside
        /// AuthenticateRequestHelper.
        /// </summary>
        private void StartGame(Authentication.IRequestLoginData loginData)
        {
            CanInput(false);

            StartGame();
        }

        private void StartGame()
        {
            // Cancels an earlier start before creating a new token. StopStartingGame turns input
            // back on, so input is turned off again on the next line.
            StopStartingGame();

            CanInput(false);

            _startCancellationToken = new CancellationTokenSource();

            // Fire-and-forget: Forget drops the UniTask, and errors or cancellation are not
            // returned to this method.
            LoadingAllSavesAsync(_startCancellationToken.Token).Forget();
        }

        private void StopStartingGame()
        {
            _startCancellationToken?.Cancel();

            CanInput(true);
        }

        /// <summary>
        /// The token is only checked at the one-second delay and just before OnClickNewGame. Save
        /// loading and manager loading run without it, so cancelling during them still lets them
        /// finish. Cancellation then ends the task with an OperationCanceledException before the
        /// new game starts.
        /// </summary>
        private async UniTask LoadingAllSavesAsync(CancellationToken cancellationToken)
        {
            var loader = FindObjectOfType<CrutchSaver>();

            if (!loader.IsNullOrDefault())
            {
                await loader.LoadingAllSaves();
            }

            await UniTask.Delay(System.TimeSpan.FromSeconds(1), cancellationToken: cancellationToken);

            var sceneLoader = FindObjectOfType<SceneLoader>();

            if (!sceneLoader.IsNullOrDefault())
            {
                await sceneLoader.LoadingManagersAsync();
            }

            cancellationToken.ThrowIfCancellationRequested();

            _manager.OnClickNewGame();

            if (!sceneLoader.IsNullOrDefault())
            {
                await sceneLoader.UnLoadLoginAsync();
            }
        }

        /// <summary>
        /// Input and the loading flag are always opposite. Disabling input is what makes
        /// StillLoading report true.
        /// </summary>
        private void CanInput(bool value)
        {
            _graphicRaycaster.enabled = value;

            _isLoading = !value;
        }

        private void ReturnToChooseView()
        {
            SwitchView(_chooseView);
        }

        /// <summary>
        /// Fills an empty raycaster reference from the same GameObject.
        /// </summary>
        protected override void OnEditorValidate()
        {
            base.OnEditorValidate();

            if (_graphicRaycaster.IsNullOrDefault())
            {
                _graphicRaycaster = GetComponent<GraphicRaycaster>();
            }
        }

        public bool StillLoading() => _isLoading;
    }
}
