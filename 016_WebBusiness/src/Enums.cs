/*
 * Enums whose member values are character literals, so each member's integer value is a character
 * code. A converter like MyEConvert can store them as single-character strings and read them back.
 */
namespace WebBusiness
{
	public enum EAdminType
	{
		Hotel = 'A',
		ExternalChannel = 'C',
		External = 'E'
	}

	public enum EDepositType
	{
		None = '0',
		NoNeed = '1',
		Nights = '2',
		Fixed = '3',
		StayPercent = '4',
	}

	public enum EActionOnPaymentError
	{
		Continue = '0',
		CancelReservation = '1'
	}

	public enum EActionOnDepositError
	{
		Continue = '0',
		CancelPayment = '1',
		CancelPaymentAndReservation = '2'
	}

	public enum EPayment
	{
		None = '0',
		RealEnvironment = '1',
		TesteEnvironment = '2',
		PayPalEnvironment = '3',
		TestePayPalEnvironment = '4',
		UnicreWSEnviroment = '5',
		TesteUnicreWSEnviroment = '6',
		AgencyPaymentEnviroment = '7'
	}
}
