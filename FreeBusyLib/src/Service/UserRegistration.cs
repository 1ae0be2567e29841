/*
 * Holds one shared UserRegistration whose User is replaced on every CreateUserRegistration call,
 * and talks to the update service about that user's sign-in. NeedsRegistration reports whether the
 * email or the password is null or empty. ClearRegistration blanks the credentials, the email id
 * and the validated flag. ValidateRegistration sends the given user's credentials to ActivateUser
 * and, on an OK status, copies the service level and sets Validated. Exceptions become status
 * codes: a message containing "Unauthorized" becomes InvalidUser, and anything else becomes
 * NetworkError.
 */
using System;

using FreeBusyLib.Data;

namespace FreeBusyLib.Service
{
	/// <summary>
	/// Checks and activates the user's registration with the service.
	/// </summary>
	/// 
	public class UserRegistration
	{
		User _user;		
		
		static UserRegistration _userRegistration;
		
		private UserRegistration()
		{
			try
			{
				new FreeBusyLib.Proxy.FreeBusyService();
				new FreeBusyLib.Proxy.FreeBusyService();
			}
			catch(Exception e)
			{
				new ExceptionLogger(e);
			}
		}

		/// <summary>
		/// Every call rebinds the one shared instance. Any caller still holding an earlier result
		/// also sees the newest user.
		/// </summary>
		public static UserRegistration CreateUserRegistration(User user)
		{
			if (_userRegistration == null)
			{
				_userRegistration = new UserRegistration();
			}

			_userRegistration.User = user;

			return _userRegistration;
		}

		public User User
		{
			get{return _user;}
			set{_user = value;}
		}

		public bool NeedsRegistration()
		{
			bool needsreg = false;

			if ((User.Email == null || User.Email == "" ||
				User.Password == null || User.Password == ""))
			{
				needsreg = true;
			}

			return needsreg;
		}

		public void ClearRegistration()
		{
			User.Password = "";
			User.UserEmailId = 0;
			User.Email = "";
			User.Validated = false;
		}

		/// <summary>
		/// This works on the user passed in, not on the User property, and the two may be different
		/// objects.
		/// </summary>
		public ServiceStatusCode ValidateRegistration(User user)
		{
			try
			{
				Proxy.UpdateService proxy = new FreeBusyLib.Proxy.UpdateService();
				proxy.Timeout = AppConstants.ServiceTimeout();
				
				proxy.AuthHeaderValue = new FreeBusyLib.Data.AuthHeader(
					user.Email, user.Password);

				Data.UserActivateResponse response = proxy.ActivateUser();
				
				if (response.Status == ServiceStatusCode.OK)
				{
					user.ServiceLevel = response.ServiceLevel;
					user.Validated = true;
				}

				return response.Status;
			}
			catch(Exception e)
			{
				if (e.Message.IndexOf("Unauthorized") >= 0)
				{
					return ServiceStatusCode.InvalidUser;
				}

				return ServiceStatusCode.NetworkError;
			}
		}

		public ServiceStatusCode UnBindAccount(string email)
		{
			try
			{
				Proxy.UpdateService proxy = new FreeBusyLib.Proxy.UpdateService();
				proxy.Timeout = AppConstants.ServiceTimeout();
				proxy.AuthHeaderValue = new FreeBusyLib.Data.AuthHeader(
					User.Email, User.Password);

				return ServiceStatusCode.NetworkError;
			}
			catch(Exception e)
			{
				if (e.Message.IndexOf("Unauthorized") >= 0)
				{
					return ServiceStatusCode.InvalidUser;
				}

				return ServiceStatusCode.NetworkError;
			}
		}		
	}
}
