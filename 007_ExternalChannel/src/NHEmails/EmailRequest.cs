/*
 * Holds every setting one outgoing SMTP email needs: account and connection options, sender, To,
 * Cc and Bcc lists, subject, body, body format, priority and delivery method. Each public property
 * only reads or writes its own private field, with no checks, conversion or defaults. Whoever
 * builds a request must therefore fill in every value a send depends on. The Serializable
 * attribute lets all these private fields be serialized together as one unit.
 */
#region using directives
using System;
using System.Net.Mail;
#endregion

namespace NHEmails
{
	/// <summary>
	/// EmailRequest class, This class contains all the parameters and values needed
	/// to send an email to a smtp server
	/// </summary>
	[Serializable]
	public class EmailRequest
	{
		#region Private Fields
		/// <summary>
		/// No constructor sets anything, so a new instance starts with Guid.Empty here, a zero port
		/// and timeout, false flags, and null strings and arrays.
		/// </summary>
		private System.Guid emailIdentifierField;
		/// <summary>
		/// An unset priority is MailPriority.Normal, the zero member of that enum.
		/// </summary>
		private System.Net.Mail.MailPriority emailPriorityField;
		private int emailAccountConnTimeOutField;
		private string emailAccountUserField;
		private string emailAccountPasswordField;
		private string emailAccountServerField;
		private int emailAccountSmtpPortField;
		private bool emailAccountSmtpSSLField;
		private bool emailAccountSkipCertificateField;
		private string emailSubjectField;
		private string emailBodyMsgField;
		private string emailBodyEncodingField;
		private string emailFromField;
		private string[] emailToField;
		private string[] emailBccField;
		private string[] emailCcField;
		/// <summary>
		/// An unset delivery method is SmtpDeliveryMethod.Network, the zero member of that enum.
		/// </summary>
		private System.Net.Mail.SmtpDeliveryMethod emailDeliveryMethodField;
		private bool emailIsHtmlBodyFormatField;
		#endregion

		#region Public Fields
		public System.Guid EmailIdentifier
		{
			get
			{
				return this.emailIdentifierField;
			}
			set
			{
				this.emailIdentifierField = value;
			}
		}

		public System.Net.Mail.MailPriority EmailPriority
		{
			get
			{
				return this.emailPriorityField;
			}
			set
			{
				this.emailPriorityField = value;
			}
		}

		/// <summary>
		/// No unit or range is enforced, so zero or negative values are stored exactly as given.
		/// </summary>
		public int EmailAccountConnTimeOut
		{
			get
			{
				return this.emailAccountConnTimeOutField;
			}
			set
			{
				this.emailAccountConnTimeOutField = value;
			}
		}

		public string EmailAccountUser
		{
			get
			{
				return this.emailAccountUserField;
			}
			set
			{
				this.emailAccountUserField = value;
			}
		}

		public string EmailAccountPassword
		{
			get
			{
				return this.emailAccountPasswordField;
			}
			set
			{
				this.emailAccountPasswordField = value;
			}
		}

		public string EmailAccountServer
		{
			get
			{
				return this.emailAccountServerField;
			}
			set
			{
				this.emailAccountServerField = value;
			}
		}

		public int EmailAccountSmtpPort
		{
			get
			{
				return this.emailAccountSmtpPortField;
			}
			set
			{
				this.emailAccountSmtpPortField = value;
			}
		}

		public bool EmailAccountSmtpSSL
		{
			get
			{
				return this.emailAccountSmtpSSLField;
			}
			set
			{
				this.emailAccountSmtpSSLField = value;
			}
		}

		public bool EmailAccountSkipCertificate
		{
			get
			{
				return this.emailAccountSkipCertificateField;
			}
			set
			{
				this.emailAccountSkipCertificateField = value;
			}
		}

		public string EmailSubject
		{
			get
			{
				return this.emailSubjectField;
			}
			set
			{
				this.emailSubjectField = value;
			}
		}

		public string EmailBodyMsg
		{
			get
			{
				return this.emailBodyMsgField;
			}
			set
			{
				this.emailBodyMsgField = value;
			}
		}

		/// <summary>
		/// Kept as a plain string rather than a System.Text.Encoding object, so any conversion to a
		/// real encoding happens outside this class.
		/// </summary>
		public string EmailBodyEncoding
		{
			get
			{
				return this.emailBodyEncodingField;
			}
			set
			{
				this.emailBodyEncodingField = value;
			}
		}

		public string EmailFrom
		{
			get
			{
				return this.emailFromField;
			}
			set
			{
				this.emailFromField = value;
			}
		}

		/// <summary>
		/// Returns and stores the caller's array itself, not a copy, so changing its elements later
		/// changes this request's recipients; the Bcc and Cc properties behave the same way.
		/// </summary>
		public string[] EmailTo
		{
			get
			{
				return this.emailToField;
			}
			set
			{
				this.emailToField = value;
			}
		}

		public string[] EmailBcc
		{
			get
			{
				return this.emailBccField;
			}
			set
			{
				this.emailBccField = value;
			}
		}

		public string[] EmailCc
		{
			get
			{
				return this.emailCcField;
			}
			set
			{
				this.emailCcField = value;
			}
		}

		    public System.Net.Mail.SmtpDeliveryMethod EmailDeliveryMethod
		{
			get
			{
				return this.emailDeliveryMethodField;
			}
			set
			{
				this.emailDeliveryMethodField = value;
			}
		}

		public bool EmailIsHtmlBodyFormat
		{
			get
			{
				return this.emailIsHtmlBodyFormatField;
			}
			set
			{
				this.emailIsHtmlBodyFormatField = value;
			}
		}
		#endregion

	}
}
