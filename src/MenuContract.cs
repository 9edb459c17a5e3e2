/*
 * Declares the presenter/view pair for the main menu. The presenter exposes coroutines that talk
 * to the server, and the view receives loading toggles and parsed User, Error or Config results.
 */
using System.Collections;
using System.Collections.Generic;

public class MenuContract {

	public interface IPresenter {

		void SetView(IView view);
        IEnumerator LoginAccountServer(string url);
		IEnumerator OnRewardedWithType(string url, string type);
		IEnumerator LoginAccountPlayfab();
        IEnumerator EnterGiftCode(string code);
        IEnumerator GetRewardedFriendGiftCode();
    }

	public interface IView {

		void ShowLoading();

		void HideLoading();

		void OnLoginAccountSuccess(User user);
		void OnRewardSuccess(User user, string type);
        void OnEnterCodeSuccess(User user);
        void OnEnterCodeFailue(Error error);
        void OnSettingsSuccess(Config[] configs);
    }


}
