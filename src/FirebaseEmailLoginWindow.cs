/*
 * Runs an email sign-in panel on top of Firebase Auth. It switches between a login form and a
 * signup form and checks input locally before calling Firebase to sign in, create an account, send
 * a verification mail or reset a password. Each async result comes back in a continuation
 * scheduled on the synchronization context captured at call time, so it can touch UI objects. Each
 * outcome is shown through ShowMessage as an error panel or a message panel. showMessageAction
 * holds an optional follow-up that runs when the user dismisses that panel, which is how a
 * successful login closes the window.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;

//email firebase
using Firebase.Auth;



public class FirebaseEmailLoginWindow : MonoBehaviour
{
	[SerializeField, AdvancedInspector.Group("General")]
	Button quitButton;

	[SerializeField, AdvancedInspector.Group("Error")]
	GameObject errorGO;
	[SerializeField, AdvancedInspector.Group("Error")]
	TMPro.TextMeshProUGUI errorText;
	[SerializeField, AdvancedInspector.Group("Error")]
	Button errorContinueButton;

	[SerializeField, AdvancedInspector.Group("Message")]
	GameObject messageGO;
	[SerializeField, AdvancedInspector.Group("Message")]
	TMPro.TextMeshProUGUI messageText;
	[SerializeField, AdvancedInspector.Group("Message")]
	Button messageContinueButton;

	/// <summary>
	/// Root of the login form; SetLoginActive always enables it opposite to signupGO, so exactly
	/// one form is visible.
	/// </summary>
	[SerializeField, AdvancedInspector.Group("Login")]
	GameObject loginGO;
	[SerializeField, AdvancedInspector.Group("Login")]
	Button LOGIN_buttonResetPassword;
	[SerializeField, AdvancedInspector.Group("Login")]
	Button LOGIN_buttonSignup;
	[SerializeField, AdvancedInspector.Group("Login")]
	Button LOGIN_buttonLogin;
	[SerializeField, AdvancedInspector.Group("Login")]
	InputField LOGIN_emailInput;
	[SerializeField, AdvancedInspector.Group("Login")]
	InputField LOGIN_passwordInput;

	[SerializeField, AdvancedInspector.Group("Signup")]
	GameObject signupGO;
	[SerializeField, AdvancedInspector.Group("Signup")]
	Button SIGNUP_buttonCreateAccount;
	[SerializeField, AdvancedInspector.Group("Signup")]
	Button SIGNUP_buttonBackToLogin;
	[SerializeField, AdvancedInspector.Group("Signup")]
	InputField SIGNUP_emailInput;
	[SerializeField, AdvancedInspector.Group("Signup")]
	InputField SIGNUP_passwordInput;
	[SerializeField, AdvancedInspector.Group("Signup")]
	InputField SIGNUP_userNameInput;

	int state = 0;// 0 login 1 signup

	/// <summary>
	/// Inclusive bounds checked by ValidateUserName and quoted in its error text: a 4-character
	/// name passes, a 3-character one fails.
	/// </summary>
	const int minUsernameLength = 4;
	const int maxUsernameLength = 32;

	/// <summary>
	/// Inclusive bounds for ValidatePassword: 8 characters pass, 7 or 33 fail.
	/// </summary>
	const int minPasswordLength = 8;
	const int maxPasswordLength = 32;

	/// <summary>
	/// Set by ShowMessage whenever a panel opens, with null clearing any earlier follow-up, and run
	/// by ErrorOrMessageContinuePressed just before the panels close.
	/// </summary>
	System.Action showMessageAction;


	/// <summary>
	/// Wires every button, clears all inputs and then opens on the login form with both panels
	/// hidden. The non-final prefill runs after the clearing, so it wins.
	/// </summary>
	void Start()
	{
		state = 0;

		UIHelper.AddButton(SIGNUP_buttonCreateAccount, SIGNUP_SignupPressed);
		UIHelper.AddButton(SIGNUP_buttonBackToLogin, SIGNUP_BackToLoginPressed);

		SIGNUP_emailInput.text = string.Empty;
		SIGNUP_passwordInput.text = string.Empty;
		SIGNUP_userNameInput.text = string.Empty;

		UIHelper.AddButton(LOGIN_buttonLogin, LOGIN_LoginPressed);
		UIHelper.AddButton(LOGIN_buttonSignup, LOGIN_SignupPressed);
		UIHelper.AddButton(LOGIN_buttonResetPassword, ResetPasswordPressed);

		LOGIN_emailInput.text = string.Empty;
		LOGIN_passwordInput.text = string.Empty;


		UIHelper.AddButton(errorContinueButton, ErrorOrMessageContinuePressed);
		UIHelper.AddButton(messageContinueButton, ErrorOrMessageContinuePressed);

		UIHelper.AddButton(quitButton, QuitPressed);

		// Non-final builds prefill both forms so sign-in can be tried without typing; final builds
		// keep the fields empty.
		if(SKUHelper.IsFinal() == false)
		{
			LOGIN_emailInput.text = "test.player@mail.example";
			LOGIN_passwordInput.text = "TEST_PASSWORD";

			SIGNUP_emailInput.text = "test.player@mail.example";
			SIGNUP_passwordInput.text = "TEST_PASSWORD";
			SIGNUP_userNameInput.text = "Test Player";
		}



		SetLoginActive(true);

		ShowMessage(false);


	}


	void SetLoginActive(bool active)
	{
		loginGO.SetActive(active);
		signupGO.SetActive(!active);
	}

	/// <summary>
	/// Opening a panel stores the action and logs the text, then enables only the panel chosen by
	/// isError and leaves the other one as it was. Closing hides both panels and keeps the stored
	/// action.
	/// </summary>
	void ShowMessage(bool active, string text = "", bool isError = false, System.Action action = null)
	{
		if (active == true)
		{
			showMessageAction = action;
			Debug.Log(text);
		}
		else
		{
			Debug.Log("closing message");
		}


		if (active == false)
		{
			errorGO.SetActive(false);
			messageGO.SetActive(false);

			return;
		}

		if (isError == true)
		{


			errorGO.SetActive(true);
			errorText.text = text;
		}
		else
		{
			messageGO.SetActive(true);
			messageText.text = text;
		}

	}

	/// <summary>
	/// Cuts a full exception dump down to what follows the last Firebase exception marker. For
	/// example, "System.AggregateException: ... Firebase.FirebaseException: X" becomes " X" with
	/// its leading space kept. Any later stack lines stay, and text without the marker is returned
	/// unchanged.
	/// </summary>
	string ErrorFromException(string original)
	{
		const string marker = "Firebase.FirebaseException:";
		if(original.Contains(marker))
		{
			int index = original.LastIndexOf(marker);

			string withJustError =  original.Remove(0, index);
			withJustError = withJustError.Replace(marker, string.Empty);
			return withJustError;
		}
		else{
			return original;
		}
	}

	/// <summary>
	/// The follow-up runs before the panel closes. It is not cleared here; the next opening
	/// ShowMessage replaces it.
	/// </summary>
	void ErrorOrMessageContinuePressed()
	{
		if(showMessageAction != null)
		{
			showMessageAction();
		}

		ShowMessage(false);
	}

	/// <summary>
	/// Uses the trimmed login email as typed, with no local validation, so bad input comes back as
	/// a Firebase error message.
	/// </summary>
	void ResetPasswordPressed()
	{

		var auth = FirebaseAuth.DefaultInstance;
		var email = LOGIN_emailInput.text.Trim();




		auth.SendPasswordResetEmailAsync(email).ContinueWith(
			(task) =>
			{
				// IsCompleted is also true for canceled and faulted tasks, so only this ordering
				// keeps the success message from showing for them.
				if (task.IsCanceled)
				{
					ShowMessage(true, "Password reset was canceled.", true);
				}
				else if (task.IsFaulted)
				{
					ShowMessage(true, "Password reset encountered an error: " + ErrorFromException(task.Exception.ToString()), true);
				}
				else if (task.IsCompleted)
				{
					ShowMessage(true, "Password reset email has been sent", false);
				}


			}, TaskScheduler.FromCurrentSynchronizationContext());



	}

	void SIGNUP_BackToLoginPressed()
	{
		SetLoginActive(true);
	}

	void LOGIN_SignupPressed()
	{
		SetLoginActive(false);
	}

	void QuitPressed()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Blocks a repeat login only when the user is both signed in and verified; a signed-in but
	/// unverified user can press login again after verifying.
	/// </summary>
	void LOGIN_LoginPressed()
	{
		var isLoggedIn = FirebaseHelper.IsLoggedIn();
		var isEmailVerified = FirebaseHelper.GetUserEmailIsVerified();

		if(isLoggedIn == true && isEmailVerified == true)
		{
			ShowMessage(true, "Already Logged In", true);

			return;
		}
		var email = LOGIN_emailInput.text.Trim();
		var password = LOGIN_passwordInput.text;

		// Checks email, then password. The first failure shows its own error panel, and no request
		// is sent.
		if(CheckAllValidation(email, password) == false)
		{
			return;
		}

		var auth = FirebaseAuth.DefaultInstance;

		Credential credential = EmailAuthProvider.GetCredential(email, password);
		auth.SignInWithCredentialAsync(credential).ContinueWith(task =>
			{
				if (task.IsCanceled)
				{
					ShowMessage(true, "LogIn was canceled.", true);
					return;
				}
				if (task.IsFaulted)
				{
					ShowMessage(true, "LogIn encountered an error: " + ErrorFromException(task.Exception.ToString()), true);
					return;
				}
				var loginUser = task.Result;
				// Firebase signs in unverified accounts. The window treats that as a failure and
				// stays open, but the session is left signed in.
				if (loginUser.IsEmailVerified == false)
				{
					ShowMessage(true, "Email is not yet verified. Please check your mail and try again.", true);
					return;
				}

				// Closing the window waits for the Continue press, which runs
				// LoggedInSuccessfullyCallback.
				ShowMessage(true, "Logged in successfully.", false, LoggedInSuccessfullyCallback);

				

				return;
			}, TaskScheduler.FromCurrentSynchronizationContext());
	}

	void LoggedInSuccessfullyCallback()
	{
		Debug.Log("closed window");
		this.gameObject.SetActive(false);
	}

	bool ValidateEmailAddress(string email)
	{
		email = email.Trim();
		try
		{
			var emailRegex = new Regex(@"^[-!#$%&'*+/0-9=?A-Z^_a-z{|}~](\.?[-!#$%&'*+/0-9=?A-Z^_a-z{|}~])*@[a-zA-Z](-?[a-zA-Z0-9])*(\.[a-zA-Z](-?[a-zA-Z0-9])*)+$");
			return emailRegex.IsMatch(email);
		}
		catch (FormatException)
		{
			return false;

		}
	}

	/// <summary>
	/// Only the space character is refused; tabs and other whitespace pass if the length fits.
	/// </summary>
	bool ValidatePassword(string password)
	{
		if(password.Contains(" "))
		{
			return false;
		}
		if(password.Length < minPasswordLength)
		{
			return false;
		}
		if(password.Length > maxPasswordLength)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Only the length is checked, so spaces and any characters are allowed, and the caller does
	/// not trim the name.
	/// </summary>
	bool ValidateUserName(string userName)
	{
		if(userName.Length < minUsernameLength)
		{
			return false;
		}
		if(userName.Length > maxUsernameLength)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// A null argument skips its check, which lets login pass only email and password. The checks
	/// run email, password, then user name, and stop at the first failure, so at most one error
	/// panel opens per call.
	/// </summary>
	bool CheckAllValidation(string emailText = null, string passwordText = null, string userNameText = null)
	{

		

		if(emailText != null)
		{
			var isEmailValid = ValidateEmailAddress(emailText);

			if (isEmailValid == false)
			{
				ShowMessage(true, "Invalid email address. Please try again.", true);
				return false;
			}
		}

		if(passwordText != null)
		{

			var isPasswordValid = ValidatePassword(passwordText);

			if(isPasswordValid == false)
			{
				ShowMessage(true, "Invalid password. Please use no spaces, and be between " + minPasswordLength + " and " + maxPasswordLength + " characters long.", true);
				return false;
			}
		}

		if(userNameText != null)
		{
			var isUserNameValid = ValidateUserName(userNameText);

			if(isUserNameValid == false)
			{
				ShowMessage(true, "Invalid User Name. Please be between " + minUsernameLength + " and " + maxUsernameLength + " characters long.", true);
				return false;
			}
		}


		return true;
	}

	/// <summary>
	/// On success, account creation starts the profile update and the verification mail side by
	/// side, and their continuations can finish in either order. Only the verification result moves
	/// the user back to the login form.
	/// </summary>
	void SIGNUP_SignupPressed()
	{
		var email = SIGNUP_emailInput.text.Trim();
		var password = SIGNUP_passwordInput.text;
		var username = SIGNUP_userNameInput.text;

		if(CheckAllValidation(email, password, username) == false)
		{
			return;
		}


		var auth = FirebaseAuth.DefaultInstance;
		PhoneAuthProvider phoneAuthProvider = PhoneAuthProvider.GetInstance(auth);


		auth.CreateUserWithEmailAndPasswordAsync(email, password).ContinueWith(
			(task) =>
			{
				if (task.IsCanceled)
				{
					ShowMessage(true, "Signup was canceled.", true);
					return;
				}
				if (task.IsFaulted)
				{
					ShowMessage(true, "Signup encountered an error: " + ErrorFromException(task.Exception.ToString()), true);
					return;
				}

				var newFirebaseUser = task.Result;
				Debug.LogFormat("Firebase user created successfully: {0} ({1})",
				                newFirebaseUser.DisplayName, newFirebaseUser.UserId);


				UserProfile profile = new UserProfile();
				profile.DisplayName = username;

				// Only a fault is reported; a canceled or successful name update shows nothing.
				newFirebaseUser.UpdateUserProfileAsync(profile).ContinueWith(profileTask =>
					{
						if (profileTask.IsFaulted)
						{
							ShowMessage(true, "Saving the user name encountered an error: " + ErrorFromException(profileTask.Exception.ToString()), true);
						}
					}, TaskScheduler.FromCurrentSynchronizationContext());

				newFirebaseUser.SendEmailVerificationAsync().ContinueWith((verificationTask =>
					{
						if (verificationTask.IsCanceled)
						{
							ShowMessage(true, "Sending the verification email was canceled.", true);
							return;
						}
						if (verificationTask.IsFaulted)
						{
							ShowMessage(true, "Sending the verification email encountered an error: " + ErrorFromException(verificationTask.Exception.ToString()), true);
							return;
						}
						// Copies the signup entries into the login form and switches to it, so
						// once the mail is verified a single login press is enough.
						ShowMessage(true, "Verification email sent. Please check your mail and verfy your email address. Then log in here.");
					LOGIN_passwordInput.text = SIGNUP_passwordInput.text;
					LOGIN_emailInput.text = SIGNUP_emailInput.text;
					SetLoginActive(true);
					}), TaskScheduler.FromCurrentSynchronizationContext());


			}, TaskScheduler.FromCurrentSynchronizationContext());
	}
}
