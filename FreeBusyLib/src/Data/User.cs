/*
 * Holds the user's registration details and subscription tier as a dirty-tracked container. Every
 * setter raises Dirty only when the value actually changes, so assigning the same value leaves the
 * object clean. The password is kept encrypted and is decrypted on each read. The registration
 * checks combine the validated flag, the email length and the password, and the tier checks all go
 * through HasService, which tests ServiceLevel bit flags.
 */
using System;
using System.Xml.Serialization;

namespace FreeBusyLib.Data
{
	/// <summary>
	/// Summary description for User.
	/// </summary>
	[Serializable]
	public class User : BaseContainer
	{
		private bool _validated;
		private bool _codeRequested;
		private string _userFreeBusyBlocksHash;
		
		private string _userName;

		[XmlAttribute("_userEmailId")]
		private int _userEmailId;
		[XmlAttribute("_email")]
		private string _email;
		private string _password;

		private ServiceLevel _serviceLevel;

		public User()
		{

		}

		public bool Validated
		{
			get
			{
				return _validated;
			}
			set
			{
				if(_validated != value)
				{
					_validated = value;
					this.Dirty = true;
				}
			}
		} 

		public string UserName
		{
			get
			{
				// Never returns null; an unset name reads as an empty string.
				if(_userName == null)
					return string.Empty;
				else
					return _userName;
			}
			set
			{
				if(_userName != value)
				{
					_userName = value;
					this.Dirty = true;
				}
			}
		}

		public bool CodeRequested
		{
			get
			{
				return _codeRequested;
			}
			set
			{
				if(_codeRequested != value)
				{
					_codeRequested = value;
					this.Dirty = true;
				}
			}
		}

		public string UserFreeBusyBlocksHash
		{
			get
			{
				return _userFreeBusyBlocksHash;
			}
			set
			{
				if(_userFreeBusyBlocksHash != value)
				{
					_userFreeBusyBlocksHash = value;
					this.Dirty = true;
				}
			}
		}

		//======================================
		// METHODS.....
		//========================================

		public bool IsEmailSet()
		{
			// An address of five characters or fewer counts as not set, so null, empty and very
			// short values all return false.
			if(this.Email == null || this.Email.Length <= 5)
				return false;
			else
				return true;
		}


		public bool IsRegistered()
		{
			// All three must hold: the validated flag, an email longer than five characters and a
			// non-empty decrypted password.
			if(this._validated && _email !=null && _email.Length > 5 && this.Password !=null && this.Password.Length > 0)
				return true;
			else
				return false;
		}

		public int UserEmailId
		{
			get
			{
				return _userEmailId;
			}
			set
			{
				if(_userEmailId != value)
				{
					_userEmailId = value;
					this.Dirty = true;
				}
			}
		}
		
		[XmlElement("Email")]
		public string Email
		{
			get
			{
				return _email;
			}
			set
			{
				if(_email != value)
				{
					_email = value;
					this.Dirty = true;
				}
			}
		}

		/// <summary>
		/// Encrypted Password
		/// </summary>
		[XmlIgnore()]
		public string Password
		{
			get
			{
				string retVal = string.Empty;
				if (_password != null)
					retVal = DPAPI.Decrypt(_password);
				return retVal;
			}
			set
			{
				// The new value is encrypted before the comparison, so the change test is made on
				// the stored encrypted text and not on the plain password.
				string encrypted = DPAPI.Encrypt(DPAPI.KeyType.UserKey, value);
				if(_password != encrypted)
				{
					_password = encrypted;
					this.Dirty = true;
				}
			}
		}

		[XmlIgnore()]
		public ServiceLevel ServiceLevel
		{
			get
			{
				return _serviceLevel;
			}
			set
			{
				if(_serviceLevel != value)
				{
					_serviceLevel = value;
					this.Dirty = true;
				}
			}
		}

		public bool NeedsRegistration()
		{
			bool retVal = false;
			// The Password getter returns an empty string when nothing is stored, so the
			// empty-string test is what catches an unset password.
			if(this.Email == null || this.Email == "" || this.Password == null || this.Password == "")
				retVal = true;
			return retVal;
		}

		public void ClearRegistration()
		{
			// Setting an empty password still stores its encrypted form, so the field is no longer
			// null afterwards.
			this.Password = "";
			this.UserEmailId = 0;
			this.Email = "";
			this.Validated = false;
		}

		public User Clone()
		{
			// Copies the backing fields directly instead of going through the setters, so the copy
			// does not raise Dirty and the password moves across still encrypted.
			User retVal = new User();
			retVal._userName = this._userName;
			retVal._codeRequested =  this._codeRequested;
			retVal._email = this._email;
			retVal._password = this._password;
			retVal._serviceLevel = this._serviceLevel;
			retVal._userEmailId = this._userEmailId;
			retVal._userFreeBusyBlocksHash = this._userFreeBusyBlocksHash;
			retVal._validated = this._validated;
			
			return retVal;
		}

		public string DisplayName
		{
			get
			{
				return Email;
			}
		}

		public override string ToString()
		{
			return this.DisplayName;
		}

		/// <summary>
		/// True only when every bit of the requested level is also set in the stored level. With a
		/// stored value of 5, a request of 4 gives 5 &amp; 4 = 4 and returns true, while a request
		/// of 6 gives 4, not 6, and returns false. A request of zero always returns true.
		/// </summary>
		public bool HasService(ServiceLevel serviceLevel) 
		{
			return ((int)serviceLevel == ((int)_serviceLevel & (int)serviceLevel));
		}

		public bool IsPayingGroups() 
		{
			// Both flags must be set, so an account with the service enabled but no trial-ended
			// flag does not count as paying here.
			if ((HasService(ServiceLevel.ProServiceEnabled) && HasService(ServiceLevel.ProServiceTrialEnded))) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	
		public bool IsTrialGroups() 
		{
			if ((HasService(ServiceLevel.ProServiceTrialStarted) && !HasService(ServiceLevel.ProServiceTrialEnded))) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	
		public bool IsTrialGroupsExpired() 
		{
			if ((!HasService(ServiceLevel.ProServiceEnabled) && HasService(ServiceLevel.ProServiceTrialEnded))) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
		public bool IsTrialGroupsNotStarted() 
		{
			if (!HasService(ServiceLevel.ProServiceTrialStarted)) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the same flag tests as the group checks, so each calendar-merge answer always
		/// matches the matching group answer.
		/// </summary>
		public bool IsPayingCalendarMerge() 
		{
			if ((HasService(ServiceLevel.ProServiceEnabled) && HasService(ServiceLevel.ProServiceTrialEnded))) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	
		public bool IsTrialCalendarMerge() 
		{
			if ((HasService(ServiceLevel.ProServiceTrialStarted) && !HasService(ServiceLevel.ProServiceTrialEnded))) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	
		public bool IsTrialCalendarMergeExpired() 
		{
			if ((!HasService(ServiceLevel.ProServiceEnabled) && HasService(ServiceLevel.ProServiceTrialEnded))) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	
		public bool IsTrialCalendarMergeNotStarted() 
		{
			if (!HasService(ServiceLevel.ProServiceTrialStarted)) 
			{
				return true;
			} 
			else 
			{
				return false;
			}
		}
	}
}
