// Stand-in for Firebase.Auth (a sign-in service): local accounts kept in a file under persistentDataPath; email and Facebook sign-in, verification flag, sign out.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Firebase.Auth
{
	/// <summary>
	/// Unlike Firebase Auth, which keeps accounts on Firebase's servers, this stub keeps accounts
	/// in a JSON file under persistentDataPath, and every task it returns has already finished by
	/// the time the call returns.
	/// </summary>
	public class FirebaseAuth
	{
		class Account
		{
			public string UserId;
			public string Email;
			public string PasswordHash;
			public string FacebookId;
			public string DisplayName;
			public bool EmailVerified;
		}

		class Store
		{
			public string SignedInUserId;
			public List<Account> Accounts = new List<Account>();
		}

		static FirebaseAuth defaultInstance;

		Store store;
		string storePath;
		DateTime storeTime;
		FirebaseUser currentUser;
		Random random;

		public event EventHandler StateChanged;

		public static FirebaseAuth DefaultInstance
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new FirebaseAuth();
				}
				return defaultInstance;
			}
		}

		public FirebaseUser CurrentUser
		{
			get
			{
				Load();
				return currentUser;
			}
		}

		// the accounts of the current data folder (read again when the folder or the file changes), with the user still signed in there
		void Load()
		{
			string path = Path.Combine(UnityEngine.Application.persistentDataPath, "firebase_auth.json");
			if (path == storePath && File.GetLastWriteTimeUtc(path) == storeTime)
			{
				return;
			}
			storePath = path;
			storeTime = File.GetLastWriteTimeUtc(path);
			store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : new Store();
			Account account = store.Accounts.Find(a => a.UserId == store.SignedInUserId);
			currentUser = account == null ? null : new FirebaseUser(this, account.UserId, account.EmailVerified);
		}

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(storePath));
			File.WriteAllText(storePath, JsonConvert.SerializeObject(store, Formatting.Indented));
			storeTime = File.GetLastWriteTimeUtc(storePath);
		}

		Account Find(string userId)
		{
			Load();
			return store.Accounts.Find(a => a.UserId == userId);
		}

		Account FindByEmail(string email)
		{
			Load();
			return store.Accounts.Find(a => string.Equals(a.Email, email == null ? null : email.Trim(), StringComparison.OrdinalIgnoreCase));
		}

		static string Hash(string password)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(password ?? string.Empty)));
		}

		static Task<FirebaseUser> Fail(string message)
		{
			return Task.FromException<FirebaseUser>(new FirebaseException(message));
		}

		FirebaseUser SignIn(Account account)
		{
			store.SignedInUserId = account.UserId;
			Save();
			// the same user signing in again keeps their user object
			if (currentUser == null || currentUser.UserId != account.UserId || currentUser.IsEmailVerified != account.EmailVerified)
			{
				currentUser = new FirebaseUser(this, account.UserId, account.EmailVerified);
			}
			NotifyStateChanged();
			return currentUser;
		}

		void NotifyStateChanged()
		{
			EventHandler handler = StateChanged;
			if (handler != null)
			{
				FirebaseApp.Dispatch(TaskScheduler.Current, () => handler(this, EventArgs.Empty));
			}
		}

		Account NewAccount()
		{
			if (random == null)
			{
				random = FirebaseApp.NewRandom();
			}
			const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
			var id = new char[28];
			do
			{
				for (int i = 0; i < id.Length; i++)
				{
					id[i] = chars[random.Next(chars.Length)];
				}
			}
			while (Find(new string(id)) != null);

			var account = new Account { UserId = new string(id) };
			store.Accounts.Add(account);
			return account;
		}

		/// <summary>
		/// Unlike Firebase, which rejects a malformed address or a password shorter than six
		/// characters, this stub only checks that the email is not already in use.
		/// </summary>
		public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
		{
			if (FindByEmail(email) != null)
			{
				return Fail("The email address is already in use by another account.");
			}
			Account account = NewAccount();
			account.Email = email.Trim();
			account.PasswordHash = Hash(password);
			return Task.FromResult(SignIn(account));
		}

		public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
		{
			Load();
			if (credential.Provider == "password")
			{
				Account account = FindByEmail(credential.Email);
				if (account == null)
				{
					return Fail("There is no user record corresponding to this identifier. The user may have been deleted.");
				}
				if (account.PasswordHash != Hash(credential.Secret))
				{
					return Fail("The password is invalid or the user does not have a password.");
				}
				return Task.FromResult(SignIn(account));
			}

			// Facebook's server knows the token of the user signed in on this device
			Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
			if (token == null || token.TokenString != credential.Secret)
			{
				return Fail("The supplied auth credential is malformed or has expired.");
			}
			Account facebookAccount = store.Accounts.Find(a => a.FacebookId == token.UserId);
			if (facebookAccount == null)
			{
				facebookAccount = NewAccount();
				facebookAccount.FacebookId = token.UserId;
				facebookAccount.DisplayName = Facebook.Unity.FB.LocalUserName;
			}
			return Task.FromResult(SignIn(facebookAccount));
		}

		/// <summary>
		/// No email is sent here: this stub only fails for an unknown address, whereas Firebase
		/// mails a reset link.
		/// </summary>
		public Task SendPasswordResetEmailAsync(string email)
		{
			if (FindByEmail(email) == null)
			{
				return Fail("There is no user record corresponding to this identifier. The user may have been deleted.");
			}
			return Task.CompletedTask;
		}

		public void SignOut()
		{
			Load();
			if (currentUser == null)
			{
				return;
			}
			store.SignedInUserId = null;
			Save();
			currentUser = null;
			NotifyStateChanged();
		}

		internal string GetDisplayName(string userId) { return Find(userId)?.DisplayName; }
		internal string GetEmail(string userId) { return Find(userId)?.Email; }

		internal void SetDisplayName(string userId, string displayName)
		{
			Find(userId).DisplayName = displayName;
			Save();
		}

		// no mail goes out here: the address counts as verified, seen at the next sign-in
		internal void SetEmailVerified(string userId)
		{
			Find(userId).EmailVerified = true;
			Save();
		}
	}

	public class FirebaseUser
	{
		readonly FirebaseAuth auth;
		readonly string userId;
		readonly bool isEmailVerified;

		internal FirebaseUser(FirebaseAuth auth, string userId, bool isEmailVerified)
		{
			this.auth = auth;
			this.userId = userId;
			this.isEmailVerified = isEmailVerified;
		}

		public string UserId { get { return userId; } }
		public string DisplayName { get { return auth.GetDisplayName(userId); } }
		public string Email { get { return auth.GetEmail(userId); } }
		public bool IsEmailVerified { get { return isEmailVerified; } }
		/// <summary>
		/// Always null in this stub; Firebase gives the profile photo URL when one is set.
		/// </summary>
		public Uri PhotoUrl { get { return null; } }

		public Task UpdateUserProfileAsync(UserProfile profile)
		{
			auth.SetDisplayName(userId, profile.DisplayName);
			return Task.CompletedTask;
		}

		public Task SendEmailVerificationAsync()
		{
			auth.SetEmailVerified(userId);
			return Task.CompletedTask;
		}
	}

	public class UserProfile
	{
		public string DisplayName { get; set; }
	}

	public class Credential
	{
		internal string Provider;
		internal string Email;
		internal string Secret;
	}

	public static class EmailAuthProvider
	{
		public static Credential GetCredential(string email, string password)
		{
			return new Credential { Provider = "password", Email = email, Secret = password };
		}
	}

	public static class FacebookAuthProvider
	{
		public static Credential GetCredential(string accessToken)
		{
			return new Credential { Provider = "facebook.com", Secret = accessToken };
		}
	}

	public class PhoneAuthProvider
	{
		public static PhoneAuthProvider GetInstance(FirebaseAuth auth)
		{
			return new PhoneAuthProvider();
		}
	}
}
