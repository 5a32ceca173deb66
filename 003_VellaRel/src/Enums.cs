/*
 * These enums' member names are the exact attribute text that XmlSerializer reads and writes, so
 * renaming a member changes the XML format; the first member of each enum is the value that any
 * unset field holds.
 */
using System;
using System.Xml.Serialization;

namespace VellaRel
{	
	[System.SerializableAttribute()]
	public enum BookingRoomStatusCode
	{
		Create,
		Modify,
		Cancel,
	}

	[System.SerializableAttribute()]
	public enum CreditCardType
	{
		Visa,
		AmericanExpress,
		MasterCard,		
		DinnersClub,		
		Jcb,		
		Undefined,
		UnknownCard,
	}

	[System.SerializableAttribute()]
	public enum DerivationType
	{
		ReferenceRateType,
		
		ReferenceRoomType,
	}	

	public enum EPaymentStatus
	{
		Success,
		Failure,
		Error,
		Pending,
	}
	
	public enum EPaymentType
	{
		OnlinePayment,
		CardCheck,
		PaymentHubRedirection,
		WireTransfer,
		Unknown,
	}
	 
	[System.SerializableAttribute()]
	public enum ExtraPricingType
	{
		PerStay,
		PerNight,
	}

	[System.SerializableAttribute()]
	public enum FormattedTextTextTypeTextFormat
	{
		PlainText,
		HTML,
	}
}
