/*
 * Drives a screen that switches between a registration form and a login form, checks each field as
 * the user types, and sends the entered data through BrameTra. Every frame while no request is
 * pending, Update runs the field validators without popups and sets each indicator sprite's
 * animation. The button callbacks rerun the same validators with popups on and stop at the first
 * failure. They then post the request and call SetRegistering(true), which shows a processing
 * popup and makes Update and both buttons ignore input. The JSON callbacks clear that state and
 * show a result popup, then either let the user correct the form or leave for the options scene
 * through BackToOptions.
 */
using UnityEngine;
using System;

public partial class RegistrationScreen : MonoBehaviour {	
	public textfield_generic Field_UserName;
	public textfield_generic Field_Email;
	public textfield_generic Field_Password;
	public textfield_generic Field_PasswordVerify;
	
	public textfield_generic Field_bd_day;
	public textfield_generic Field_bd_month;
	public textfield_generic Field_bd_year;
		
	public PackedSprite FieldIndicator_UserName;
	public PackedSprite FieldIndicator_Email;
	public PackedSprite FieldIndicator_Password;
	public PackedSprite FieldIndicator_PasswordVerify;
	
	public PackedSprite FieldIndicator_bd_day;
	public PackedSprite FieldIndicator_bd_month;
	public PackedSprite FieldIndicator_bd_year;
	
	public PackedSprite FieldBcg_UserName;
	public PackedSprite FieldBcg_Email;
	public PackedSprite FieldBcg_Password;
	public PackedSprite FieldBcg_PasswordVerify;
	
	public PackedSprite FieldBcg_bd_day;
	public PackedSprite FieldBcg_bd_month;
	public PackedSprite FieldBcg_bd_year;
	
	public button_generic_tap RegistrationButton;
	public PackedSprite RegistrationText;
	
	//Login Fields
	public textfield_generic Field_EmailOrUserName;
	public textfield_generic Field_LoginPassword;
	
	public PackedSprite FieldIndicator_EmailOrUserName;
	public PackedSprite FieldIndicator_LoginPassword;
	
	public PackedSprite FieldBcg_EmailOrUserName;
	public PackedSprite FieldBcg_LoginPassword;
	
	public button_generic_tap LoginButton;
	public PackedSprite LoginText;
	
	// login/registration
	public button_generic_toggle ModeToggleButton;
	
	/// <summary>
	/// Register or Login. SwitchMode sets it, and Update reads it to choose which set of fields to
	/// validate.
	/// </summary>
	private RegistrationScreenMode mode = RegistrationScreenMode.Register;
	/// <summary>
	/// True from sending a request until a callback calls SetRegistering(false). While it is set,
	/// Update stops refreshing the indicators and the register and login buttons ignore taps.
	/// </summary>
	private bool registrationInProgress = false;
	private bool isUsingExistingAccount = false;
	
	private BoxCollider boxCollider;
	/// <summary>
	/// Holds the collider size captured in Awake before it is zeroed, so that SetRegistering can
	/// restore it.
	/// </summary>
	private	Vector3		boxColliderSize;
	
	/// <summary>
	/// Age in years used by IsUnderAge. The IsOfAge popup writes the same figure into its own text,
	/// so both must change together.
	/// </summary>
	private static int minAge = 13;
	
	
	// Initialization
	public void Awake() {
		// The casts to the private delegate types turn each method group into a concrete Delegate
		// that Callable can invoke by reflection.
		RegistrationButton.SetDelegate( new Callable( (ButtonCallback)RegisterButtonCallback ) );
		LoginButton.SetDelegate( new Callable( (ButtonCallback)LoginButtonCallback ) );
		ModeToggleButton.SetDelegate( new Callable( (ToggleCallback)SwitchModeButtonCallback ) );

		boxCollider = gameObject.GetComponent<BoxCollider>();
		// This must be read before SetRegistering(false) below zeroes the size; otherwise the
		// saved size would be zero and could never be restored.
		boxColliderSize = boxCollider.size;

		SetRegistering( false );
	}
	
	// Use this for initialization
	public void Start () {
		// The screen always opens on the registration form.
		SwitchMode( RegistrationScreenMode.Register );	
	}
	
	// Update is called once per frame
	public void Update () {
	 	if( !registrationInProgress )
		{
			if( mode == RegistrationScreenMode.Register )
			{
				// An underage birthdate marks every register indicator as Error, including fields
				// that are valid on their own, so the age problem shows across the whole form.
				if( true == IsUnderAge() )
				{
					SetFieldStatus( FieldIndicator_UserName, RegistrationFieldStatus.Error );
					SetFieldStatus( FieldIndicator_Email, RegistrationFieldStatus.Error );
					SetFieldStatus( FieldIndicator_Password, RegistrationFieldStatus.Error );
					SetFieldStatus( FieldIndicator_PasswordVerify, RegistrationFieldStatus.Error );
					
					SetFieldStatus( FieldIndicator_bd_day, RegistrationFieldStatus.Error );
					SetFieldStatus( FieldIndicator_bd_month, RegistrationFieldStatus.Error );
					SetFieldStatus( FieldIndicator_bd_year, RegistrationFieldStatus.Error );					
				}
				else
				{
					// Each validator runs with showPopup false, so checking every frame never
					// raises popups. An empty field shows the required animation and its validator
					// is not called.
					SetFieldStatus( FieldIndicator_UserName, Field_UserName, new Callable( (ValidatorCallback)IsGoodUserName ) );			
					SetFieldStatus( FieldIndicator_Email, Field_Email, new Callable( (ValidatorCallback)IsGoodEmail ) );
					SetFieldStatus( FieldIndicator_Password, Field_Password, new Callable( (ValidatorCallback)IsGoodPassword ) );
					SetFieldStatus( FieldIndicator_PasswordVerify, Field_PasswordVerify, new Callable( (ValidatorCallback)IsGoodPasswordVerify ) );
				
					SetFieldStatus( FieldIndicator_bd_day, Field_bd_day, new Callable( (ValidatorCallback)IsGoodBirthDay ) );
					SetFieldStatus( FieldIndicator_bd_month, Field_bd_month, new Callable( (ValidatorCallback)IsGoodBirthMonth ) );
					SetFieldStatus( FieldIndicator_bd_year, Field_bd_year, new Callable( (ValidatorCallback)IsGoodBirthYear ) );					
				}
			}
			else	// login mode
			{
				SetFieldStatus( FieldIndicator_EmailOrUserName, Field_EmailOrUserName, new Callable( (ValidatorCallback)IsGoodEmailOrUserName ) );			
				SetFieldStatus( FieldIndicator_LoginPassword, Field_LoginPassword, new Callable( (ValidatorCallback)IsGoodLoginPassword ) );				
			}
		}
	}
	
		// Button Callbacks
	public void RegisterButtonCallback() 
	{
		// Taps are ignored while a request is pending, so a second post cannot start before the
		// first callback arrives.
		if( !registrationInProgress )
		{
			bool isUnderAge = IsUnderAge();
			
			// When the birthdate is underage the email check is skipped. IsOfAge at the end of the
			// chain below still rejects the tap and shows the age popup.
			if( isUnderAge || IsGoodEmail(true) )
			{
				// && short-circuits, so the checks run in this order and only the first failing
				// one shows its popup; the checks after it don't run.
				if( IsGoodUserName(true) && 
					IsGoodPassword(true) && 
					IsGoodPasswordVerify(true) &&
					IsGoodBirthDay(true) &&
					IsGoodBirthMonth(true) &&
					IsGoodBirthYear(true) &&
					IsOfAge(true) )
				{
					// do registration if info is not bogus
					
					string birthday = Field_bd_month.Get() + "/" + Field_bd_day.Get() + "/" + Field_bd_year.Get();
		
					string email = isUnderAge ? "underage" : Field_Email.Get();
					
					// The birthday is sent as month/day/year built from the raw field text, so
					// leading zeros stay as typed. The reply goes to RegisterCallback.
					BrameTra.PostBrametraRegistration( email, Field_UserName.Get(), Field_Password.Get(), birthday, new Callable( (JsonCallback)RegisterCallback ) );
					
					SetRegistering( true );			
				}
			}
		}
	}
	
	public void LoginButtonCallback()
	{
		if( !registrationInProgress )
		{
			if( IsGoodEmailOrUserName( true ) &&
				IsGoodLoginPassword( true ) )
			{
				// The identifier goes in the second argument slot when IsGoodEmailSpecific accepts
				// it and in the third slot otherwise. The other slot and the first slot get null.
				if( IsGoodEmailSpecific( Field_EmailOrUserName.Get() ) )
				{
					BrameTra.SetBrameTraLogin( null, 
												Field_EmailOrUserName.Get(),
												null,
												Field_LoginPassword.Get(),
												new Callable( (JsonCallback)LoginCallback ));
				}
				else
				{
					BrameTra.SetBrameTraLogin( null, 
												null,
												Field_EmailOrUserName.Get(),
												Field_LoginPassword.Get(),
												new Callable( (JsonCallback)LoginCallback ));					
				}
			
				SetRegistering( true );						
			}
		}	
	}

	/*
	{"success":false,"additional_errors":
          ["user.underage",
           "user.emailExists",
           "user.invalidEmail",
           "user.usernameExists"]}	
	*/
	public void RegisterCallback( string json )
	{
		// A null json means no response arrived, and it goes straight to DoError.
		if( null != json ) {
			JsonObj result = JsonObj.Create( json );
			if( result.IsValid() ) {
				// On a non-error response the account is logged in with the email and password
				// read back from the response. The pending state and the processing popup stay
				// until RelogginDoneCallback runs.
				if( !BrameTraREST.isErrorJson ( json ) ){
					BrameTra.SetBrameTraLogin(null, result.GetString ("email"), 
												 null, result.GetString ("password"), 
												 new Callable( (JsonCallback)RelogginDoneCallback ));
				}else{
					string[] errors = result.GetArray ("additional_errors");
					
					// Only the first entry of additional_errors decides the message. For example,
					// a list holding user.emailExists and then user.usernameExists shows only the
					// email popup.
					if( 0 != errors.Length )
					{
						string error = errors[0];
						
						if( 0 == string.Compare( "user.emailExists", error ) )
						{
							// The field errors clear the pending state so the user can edit the
							// form and tap Register again.
							SetRegistering( false );
							PopupMgr.ShowPopup( "Whoops...", "Sorry, but that Email Address\nalready Exists!.", PopupMgrStyle.oops );
						}
						else if( 0 == string.Compare( "user.invalidEmail", error ) )
						{
							SetRegistering( false );
							PopupMgr.ShowPopup( "Whoops...", "Sorry, but that isn't a valid\nEmail Address.", PopupMgrStyle.oops );
						}
						else if( 0 == string.Compare( "user.usernameExists", error ) )
						{
							SetRegistering( false );
							PopupMgr.ShowPopup( "Whoops...", "That name is taken, please\nchoose another Leaderboard name.", PopupMgrStyle.oops );
						}
						else if ( 0 == string.Compare( "user.underage", error ) )
						{
							// The DoError paths don't call SetRegistering(false). DoError hides
							// the processing popup, and the button on its error popup leads to
							// BackToOptions.
							DoError( "Registration: got underage error, should not happen here!: " + json );
						}
						else
						{
							DoError( "Registration: recieved unhandled additional error json: " + json);								
						}
					}
					else
					{
						DoError( "Registration: recieved error json: " + json );																
					}
				}
			} else {
				DoError( "Registration: recieved invalid json: " + json );							
			}
		} else {
			DoError( "Registration: Didn't get registration json, probably network error" );
		}
	}

	/// <summary>
	/// Finishes a registration. Clearing the pending state first hides the processing popup before
	/// any result popup appears. Success needs three things together: BrameTra reports a login, the
	/// json is not an error, and BrameTra reports a registration.
	/// </summary>
	public void RelogginDoneCallback( string json )
	{
		SetRegistering( false );
			
		if( BrameTra.IsLoggedIn() && !BrameTraREST.isErrorJson( json ) )
		{
			if( BrameTra.IsRegisteredWithBrameTra() )
			{
				if ( isUsingExistingAccount)
				{
					if ( BrameTra.GetUserName() == Field_UserName.Get () )
						PopupMgr.ShowPopup( "Registration Found!", "Using your existing account data.", PopupMgrStyle.done, new Callable( (ButtonCallback)BackToOptions ) );	
					else
						PopupMgr.ShowPopup( "Registration Found", "Using your existing account data.", PopupMgrStyle.done, new Callable( (ButtonCallback)BackToOptions ) );								
				}
				else
					PopupMgr.ShowPopup( "Success!", "Thank you for Registering!", PopupMgrStyle.done, new Callable( (ButtonCallback)BackToOptions ) );	
			}
			else
			{
				DoError( "Registration: Not registered with brametra!" );	
			}
		}
		else
		{
			
			// Only the invalidPassword message gets its own popup. That popup has no callback, so
			// the user stays on this screen. Every other failure, including a null or unparsable
			// json, falls back to DoError.
			bool didPrintCustomError = false;
			
			if( null != json )
			{
				JsonObj result = JsonObj.Create( json );
				if( result.IsValid() )
				{
					string message = result.GetString("message");
					
					if( 0 == string.Compare( "error.login.invalidPassword", message ) )
					{
						PopupMgr.ShowPopup( "Incorrect Password", "We've located your account data\n, but please enter the correct password!", PopupMgrStyle.help );
						didPrintCustomError = true;						
					}
				}
			}
			
			if( !didPrintCustomError )
			{
				DoError( "Registration: Not relogged in" );
			}
		}
    
    isUsingExistingAccount = false;
	}

	public void LoginCallback( string json )
	{
		// Handled the same way as RelogginDoneCallback but without the existing-account branch.
		// Clearing first hides the processing popup before the result popup appears.
		SetRegistering( false );
		
		if( BrameTra.IsLoggedIn() && !BrameTraREST.isErrorJson( json ) )
		{
			if( BrameTra.IsRegisteredWithBrameTra() )
			{
				PopupMgr.ShowPopup( "Success!", "Thank you for Logging In!", PopupMgrStyle.done, new Callable( (ButtonCallback)BackToOptions ) );						
			}
			else
			{
				DoError( "Registration: Not registered with brametra!" );	
			}
		}
		else
		{
			
			bool didPrintCustomError = false;
			
			if( null != json )
			{
				JsonObj result = JsonObj.Create( json );
				if( result.IsValid() )
				{
					string message = result.GetString("message");
					
					if( 0 == string.Compare( "error.login.invalidPassword", message ) )
					{
						PopupMgr.ShowPopup( "Incorrect Password", "We've located your account data\n, but please enter the correct password!", PopupMgrStyle.help );
						didPrintCustomError = true;						
					}
                }
            }
			
			if( !didPrintCustomError )
			{
				DoError( "Registration: Not relogged in" );
			}
		}
	}	
	
	
	public bool IsUnderAge()
	{
		bool isUnderAge = false;
		
		// All three parts must pass first, so the DateTime below gets a real date; IsGoodBirthDay
		// also rejects a day past the end of its month. When any part is missing or invalid the
		// result is false, which counts as not underage.
		if( IsGoodBirthDay( false ) &&
			IsGoodBirthMonth( false ) &&
			IsGoodBirthYear( false ) )
		{		
			DateTime birthday = new DateTime( int.Parse( Field_bd_year.Get() ),
											  int.Parse( Field_bd_month.Get() ),
											  int.Parse( Field_bd_day.Get() ) );
		
			DateTime thresholdDate = DateTime.Today.AddYears( -minAge );
		
			// A result above zero means the birthday falls after today minus minAge years. Someone
			// who turns 13 today equals the threshold and is not underage; someone born one day
			// later is.
			isUnderAge = DateTime.Compare( birthday, thresholdDate ) > 0;
		}
		
		return isUnderAge;
	}
	
	/// <summary>
	/// The detailed text goes only to the Unity log, and the user sees a generic message. Any popup
	/// already showing, such as the processing one, is hidden first so the error popup replaces it.
	/// The error popup's button leaves through BackToOptions.
	/// </summary>
	public static void DoError( string str )
	{
		Debug.LogWarning( str );	
		
		if( PopupMgr.IsPopupShowing() ) { PopupMgr.HidePopup(); }
		
		PopupMgr.ShowPopup( "Oh Noes!", "There was an error logging into\nyour account. Please try again!", PopupMgrStyle.oops, new Callable( (ButtonCallback)BackToOptions ) );
	}	
	
	public static void BackToOptions()
	{
		// The scene must contain an object named Fade_Graphics with a FadeInOut component.
		// Otherwise Find returns null and the next line throws.
		GameObject fadeObj = GameObject.Find("Fade_Graphics");
		FadeInOut fadeScript = fadeObj.GetComponent<FadeInOut>();
		fadeScript.LoadLevelName = "menu_options";
		fadeScript.fadeOut();
	}
	
	/// <summary>
	/// Accepts letters and digits as char.IsLetter and char.IsDigit define them, which includes
	/// non-ASCII characters, plus any character listed in additional. An empty string returns
	/// false. For example, "ab_1" with "_-" passes, while "a b" fails at the space.
	/// </summary>
	public static bool AreAllGoodCharacters(	string str,
												string additional )
	{
		bool haveBad = false;
		
		for( int i = 0; i < str.Length; ++i )
		{
			char c = str[i];
			if( !char.IsLetter(c) && !char.IsDigit(c) )
			{
				bool isAllowed = false;
				
				for( int j = 0; j < additional.Length; ++j )
				{
					if( additional[j] == c ) { isAllowed = true; break; }
				}				
		
				if( !isAllowed )
				{
					haveBad = true;
					break;
				}				
			}
		}
		
		return !haveBad && (str.Length > 0);
	}

	/// <summary>
	/// Uses the same scan with digits only: "07" passes, while "7a" and "" fail. Callers run it
	/// before the int.Parse calls in the Specific checks.
	/// </summary>
	public static bool AreAllGoodNumbers( string str )
	{
		bool haveBad = false;
		
		for( int i = 0; i < str.Length; ++i )
		{
			char c = str[i];
			if( !char.IsDigit(c) )
			{
				haveBad = true;
				break;
			}				
		}
		
		return !haveBad && (str.Length > 0);
	}
	

	public static bool IsGoodUserNameSpecific( string str )
	{
		return char.IsLetter( str[0] );
	}
	
	
	public static bool IsGoodPasswordSpecific( string str )
	{
		// brametra requires at least 5 characters
		return str.Length >= 5;
	}
	
	public static bool IsGoodBirthDaySpecific( string str )
	{
		int day = int.Parse (str);
		
		// Only the range 1 to 31 is checked here. IsGoodBirthDay checks the day against the length
		// of the chosen month.
		return (day > 0) && (day <= 31);
	}
	
	public static bool IsGoodBirthMonthSpecific( string str )
	{
		int month = int.Parse (str);
		
		return (month > 0) && (month <= 12);		
	}
	
	public static bool IsGoodBirthYearSpecific( string str )
	{
		int year = int.Parse (str);
		
		// Accepts 1001 through the current year, so a year in the future fails.
		return (year > 1000) && (year <= DateTime.Today.Year );				
	}
	
	
	public bool IsGoodEmail( bool showPopup )
	{		
		bool goodEmail = true;
		
		// Any address that IsGoodEmailSpecific rejects gets the same "must provide" popup as an
		// empty field.
		if( (Field_Email.Get().Length == 0) || !IsGoodEmailSpecific( Field_Email.Get() ) )
		{
			goodEmail = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You must provide an\nEmail Address!", PopupMgrStyle.oops ); }
		}
			
		return goodEmail;		
	}
	 
	
	public bool IsGoodUserName( bool showPopup )
	{		
		bool goodUserName = true;
		
		if( 0 == Field_UserName.Get().Length )
 		{
			goodUserName = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You must provide a\nUsername!", PopupMgrStyle.oops ); }	
		}
		else if( !AreAllGoodCharacters( Field_UserName.Get(), "_-" ) )
		{
			goodUserName = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You can only use numbers, letters,\n and '_' or '-' in your Username!", PopupMgrStyle.oops ); }				
		}
		
		return goodUserName;				
	}

	public bool IsGoodEmailOrUserName( bool showPopup )
	{		
		bool goodEmailOrUserName = true;
		
		// Passes when the text is non-empty and is either username-style (letters, digits, '_' or
		// '-') or accepted by IsGoodEmailSpecific.
		if( (Field_EmailOrUserName.Get().Length == 0) || 
			(!AreAllGoodCharacters( Field_EmailOrUserName.Get(), "_-" ) && !IsGoodEmailSpecific( Field_EmailOrUserName.Get () )) )
 		{
			goodEmailOrUserName = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You must provide an\nEmail Address or Leaderboard Name!", PopupMgrStyle.oops ); }	
		}
		
		return goodEmailOrUserName;				
	}
		
	public bool IsGoodPassword( bool showPopup )
	{
		bool goodPassword = true;
		
		// Checks run in the order empty, characters, length, so each failure shows one popup. For
		// example, "ab c" fails on the space before its length is checked.
		if( 0 == Field_Password.Get().Length )
		{
			goodPassword = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You must provide a\nPassword!", PopupMgrStyle.oops ); }
		}
		else if( !AreAllGoodCharacters( Field_Password.Get(), "_"  ) )
		{
			goodPassword = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You can only use numbers, letters,\n and '_' in your Password!", PopupMgrStyle.oops ); }				
		}
		else if( !IsGoodPasswordSpecific( Field_Password.Get() ) )
		{
			goodPassword = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Sorry, But your password must have at\nleast 5 characters!", PopupMgrStyle.oops ); }						
		}		
	
		
		return goodPassword;		
	}	
	
	public bool IsGoodPasswordVerify( bool showPopup )
	{
		bool goodPasswordVerify = true;
		
		// This is a plain string comparison, so two empty fields match. In RegisterButtonCallback,
		// IsGoodPassword runs first and catches that case.
		if( Field_Password.Get() != Field_PasswordVerify.Get() )
		{
			goodPasswordVerify = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops", "Your passwords do not Match!", PopupMgrStyle.oops ); }								
		}
		
		return goodPasswordVerify;
	}
	
	public bool IsGoodLoginPassword( bool showPopup )
	{
		bool goodPassword = true;
		
		// Applies the same rules as IsGoodPassword to the login password field.
		if( 0 == Field_LoginPassword.Get().Length )
		{
			goodPassword = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You must provide a\nPassword!", PopupMgrStyle.oops ); }
		}
		else if( !AreAllGoodCharacters( Field_LoginPassword.Get(), "_"  ) )
		{
			goodPassword = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "You can only use numbers, letters,\n and '_' in your Password!", PopupMgrStyle.oops ); }				
		}
		else if( !IsGoodPasswordSpecific( Field_LoginPassword.Get() ) )
		{
			goodPassword = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Sorry, But your password must have at\nleast 5 characters!", PopupMgrStyle.oops ); }						
		}		
		
	
		return goodPassword;				
	}
	
	/*
	-----------------------------------
	VALIDATE NUMERIC DATE (2) 
    -----------------------------------
	*/	
	public bool IsGoodBirthDay( bool showPopup )
	{
		bool goodBirthDay = true;
		
		// The third condition below applies only when the month and year are valid. Day 31 with
		// month 4 gives 31 > 30 and fails, and day 29 with month 2 fails in a year that isn't a
		// leap year. While the month or year is unfinished, only the range 1 to 31 is checked.
		if( 0 == Field_bd_day.Get().Length  )
		{
			goodBirthDay = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Please Enter a Birthday Day!", PopupMgrStyle.oops ); }						
		}
		else if( !AreAllGoodNumbers( Field_bd_day.Get() ) || 
				 !IsGoodBirthDaySpecific( Field_bd_day.Get() ) ||
				 ( IsGoodBirthMonth( false ) && IsGoodBirthYear( false ) &&
				   int.Parse( Field_bd_day.Get() ) > DateTime.DaysInMonth( int.Parse( Field_bd_year.Get() ), int.Parse( Field_bd_month.Get() ) ) ) )
		{
			goodBirthDay = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Please Enter a Valid Birthday Day!", PopupMgrStyle.oops ); }										
		}
		
		return goodBirthDay;
	}
	
	/*
	-----------------------------------
	VALIDATE NUMERIC DATE (2) 
    -----------------------------------
	*/	
	public bool IsGoodBirthMonth( bool showPopup )
	{
		bool goodBirthMonth = true;
		
		if( 0 == Field_bd_month.Get().Length  )
		{
			goodBirthMonth = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Please Enter a Birthday Month!", PopupMgrStyle.oops ); }						
		}
		else if( !AreAllGoodNumbers( Field_bd_month.Get() ) || 
				 !IsGoodBirthMonthSpecific( Field_bd_month.Get() ) )
		{
			goodBirthMonth = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Please Enter a Valid Birthday Month!", PopupMgrStyle.oops ); }										
		}
		
		return goodBirthMonth;
	}	
	
	/*
	-----------------------------------
	VALIDATE NUMERIC DATE (4)
    -----------------------------------
	*/	
	public bool IsGoodBirthYear( bool showPopup )
	{
		bool goodBirthYear = true;
		
		if( 0 == Field_bd_year.Get().Length  )
		{
			goodBirthYear = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Please Enter a Birthday Year!", PopupMgrStyle.oops ); }						
		}
		else if( !AreAllGoodNumbers( Field_bd_year.Get() ) || 
				 !IsGoodBirthYearSpecific( Field_bd_year.Get() ) )
		{
			goodBirthYear = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Whoops...", "Please Enter a Valid Birthday year!", PopupMgrStyle.oops ); }										
		}
		
		return goodBirthYear;		
	}	
	
	/*
	-----------------------------------
	VALIDATE AGE
    -----------------------------------
	*/
	public bool IsOfAge( bool showPopup )
	{
		bool goodAge = true;
		
		// IsUnderAge is false for an incomplete or invalid date, so such a date passes here.
		// RegisterButtonCallback checks the date fields before it reaches this check.
		if( IsUnderAge() )
		{
			goodAge = false;
			if( showPopup ) { PopupMgr.ShowPopup( "Oh Noes!", "Sorry, but you must be 13 years\nor older to Register!", PopupMgrStyle.oops ); }									
		}
		
		return goodAge;
	}
	
	public static void SetFieldStatus( PackedSprite spr, RegistrationFieldStatus status )
	{
		// Update calls this every frame for each visible indicator. A status outside the three
		// cases leaves the sprite stopped.
		spr.StopAnim();
		
		switch( status )
		{
		case RegistrationFieldStatus.Empty:
			{
				spr.PlayAnim( "required" );
			}break;
		case RegistrationFieldStatus.Error:
			{
				spr.PlayAnim( "error" );
			}break;
		case RegistrationFieldStatus.Ok:
			{
				spr.PlayAnim( "correct" );
			}break;		
		}		
	}
	
	public static void SetFieldStatus( 	PackedSprite spr, 
										textfield_generic text_field, 
										Boo.Lang.ICallable validator )
	{
		if( 0 == text_field.Get().Length )
		{
			SetFieldStatus( spr, RegistrationFieldStatus.Empty );
		}
		else if( Boo.Lang.Runtime.RuntimeServices.ToBool( validator.Call( new object[] { false } ) ) )
		{
			SetFieldStatus( spr, RegistrationFieldStatus.Ok );
		}
		else
		{
			SetFieldStatus( spr, RegistrationFieldStatus.Error );
		}
	}
	
	public void SetRegistering( bool isRegistering )
	{
	//Bandaid, settings so that after registering, you can't interact with this script at all until the transition occurs
		if( true == isRegistering )
		{
			boxCollider.size = boxColliderSize;
		}
		else
		{
			boxCollider.size = Vector3.zero;			
		}

		if( true == isRegistering )
		{
			// The result callbacks call this with false, which hides this popup before they show
			// their own.
			PopupMgr.ShowPopup( "Now Processing", "Connecting to Server...", PopupMgrStyle.process );
		}
		else
		{					
			PopupMgr.HidePopup();
		}
		
		registrationInProgress = isRegistering;
	}
	
	public void SwitchModeButtonCallback( bool toggled )
	{
		// The toggled state means Register, and the untoggled state means Login.
		RegistrationScreenMode newMode = (true==toggled) ? RegistrationScreenMode.Register : RegistrationScreenMode.Login;
		
		SwitchMode( newMode );
	}
	
	public void SwitchMode( RegistrationScreenMode newMode )
	{
		// Text fields take a show flag and sprites take a hide flag, hence the negated arguments.
		// The login set gets the opposite values, so only one form is visible at a time.
		bool isRegister = (RegistrationScreenMode.Register == newMode);	
		mode = newMode;
		
		Field_UserName.Show( isRegister );
		Field_Email.Show( isRegister );
		Field_Password.Show( isRegister );
		Field_PasswordVerify.Show( isRegister );
		Field_bd_day.Show( isRegister );
		Field_bd_month.Show( isRegister );
		Field_bd_year.Show( isRegister );
		
		FieldIndicator_UserName.Hide( !isRegister );
		FieldIndicator_Email.Hide( !isRegister );
		FieldIndicator_Password.Hide( !isRegister );
		FieldIndicator_PasswordVerify.Hide( !isRegister );
		FieldIndicator_bd_day.Hide( !isRegister );
		FieldIndicator_bd_month.Hide( !isRegister );
		FieldIndicator_bd_year.Hide( !isRegister );
		
		FieldBcg_UserName.Hide( !isRegister );
		FieldBcg_Email.Hide( !isRegister );
		FieldBcg_Password.Hide( !isRegister );
		FieldBcg_PasswordVerify.Hide( !isRegister );
		FieldBcg_bd_day.Hide( !isRegister );
		FieldBcg_bd_month.Hide( !isRegister );
		FieldBcg_bd_year.Hide( !isRegister );
		
		RegistrationButton.Show( isRegister );
		RegistrationText.Hide( !isRegister );
		
		
		
		/*---------LOGIN--------------*/
		
		Field_EmailOrUserName.Show( !isRegister );
		Field_LoginPassword.Show( !isRegister );
	
		FieldIndicator_EmailOrUserName.Hide( isRegister );
		FieldIndicator_LoginPassword.Hide( isRegister );
		
		FieldBcg_EmailOrUserName.Hide( isRegister );
		FieldBcg_LoginPassword.Hide( isRegister );
		
		LoginButton.Show( !isRegister );
		LoginText.Hide( isRegister );		
	}
	
	private delegate void ButtonCallback();
	private delegate void ToggleCallback( bool toggled );
	/// <summary>
	/// Matches the IsGood validators so that SetFieldStatus can call them through Callable with a
	/// single bool.
	/// </summary>
	private delegate bool ValidatorCallback( bool showPopup );
	
	/// <summary>
	/// Wraps any delegate so it can be handed over as a Boo ICallable. Arguments past the target's
	/// own are dropped (PopupMgr hands its result to plain button callbacks); a wrong type throws
	/// only when Call runs. Void targets return null.
	/// </summary>
	private class Callable : Boo.Lang.ICallable
	{
		private Delegate target;
		
		public Callable( Delegate target )
		{
			this.target = target;
		}
		
		public object Call( object[] args )
		{
			// Array.Resize drops extra arguments, pads missing ones with null, and creates a new
			// array when args is null, so the length matches the target's parameter count.
			Array.Resize( ref args, target.Method.GetParameters().Length );
			return target.DynamicInvoke( args );
		}
	}
	
}
