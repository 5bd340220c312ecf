using System.Text.RegularExpressions;

public partial class RegistrationScreen
{
	// name@domain.tld: one '@', no white space, and a dot with text on both sides after the '@'.
	public static bool IsGoodEmailSpecific( string str )
	{
		return Regex.IsMatch( str, @"^[^@\s]+@[^@\s]+\.[^@\s]+$" );
	}
	
	private delegate void JsonCallback( string json );
}
