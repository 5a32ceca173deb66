#region using directives
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading;
#endregion

namespace NHEmails
{
	/// <summary>
	/// The process's single mail queue. QueueEmail adds a request; the thread that ProcessMailQueue
	/// starts sends the requests one at a time, in order, to the SMTP server each one names. A sent
	/// request raises OnEmailNotify; a failed one raises OnError and is dropped. Requests still
	/// queued when StopProcessingEmail is called stay queued for the next ProcessMailQueue.
	/// </summary>
	public class EmailProcessor
	{
		#region Private Fields
		private static readonly EmailProcessor instance = new EmailProcessor();
		private readonly Queue<EmailRequest> queue = new Queue<EmailRequest>();
		private readonly object sync = new object();
		private Thread worker;
		private bool stopping;
		private EmailRequest currentEmail;
		private DateTime currentEmailStart;
		#endregion

		#region Events
		/// <summary>
		/// Raised on the queue's thread when a request could not be sent; CurrentEmail is still that
		/// request while the handlers run.
		/// </summary>
		public event Action<Exception, EmailProcessor> OnError;

		/// <summary>
		/// Raised on the queue's thread after each request is handed to the SMTP server.
		/// </summary>
		public event Action<EmailRequest, EmailProcessor> OnEmailNotify;
		#endregion

		#region Public Fields
		public static EmailProcessor Instance
		{
			get
			{
				return instance;
			}
		}

		/// <summary>
		/// The request being sent now; null while the queue waits.
		/// </summary>
		public EmailRequest CurrentEmail
		{
			get
			{
				return this.currentEmail;
			}
		}
		#endregion

		#region Public Methods
		public void QueueEmail(EmailRequest request)
		{
			lock (this.sync)
			{
				this.queue.Enqueue(request);
				Monitor.PulseAll(this.sync);
			}
		}

		/// <summary>
		/// Starts the queue's thread; does nothing while it runs.
		/// </summary>
		public void ProcessMailQueue()
		{
			lock (this.sync)
			{
				if (this.worker != null)
					return;
				this.stopping = false;
				this.worker = new Thread(this.Run);
				this.worker.IsBackground = true;
				this.worker.Name = "EmailProcessor";
				this.worker.Start();
			}
		}

		/// <summary>
		/// Stops the queue's thread after the request it is sending, waiting at most 10 seconds
		/// before aborting it.
		/// </summary>
		public void StopProcessingEmail()
		{
			Thread stopped;
			lock (this.sync)
			{
				stopped = this.worker;
				this.worker = null;
				this.stopping = true;
				Monitor.PulseAll(this.sync);
			}
			if (stopped != null && !stopped.Join(10000))
				stopped.Abort();
		}

		/// <summary>
		/// How long the current request has been sending; zero while the queue waits.
		/// </summary>
		public TimeSpan Duration()
		{
			lock (this.sync)
			{
				return this.currentEmail == null ? TimeSpan.Zero : DateTime.Now - this.currentEmailStart;
			}
		}
		#endregion

		#region Private Methods
		private void Run()
		{
			while (true)
			{
				EmailRequest request;
				lock (this.sync)
				{
					while (!this.stopping && this.queue.Count == 0)
						Monitor.Wait(this.sync);
					if (this.stopping)
						return;
					request = this.queue.Dequeue();
					this.currentEmail = request;
					this.currentEmailStart = DateTime.Now;
				}

				Exception error = null;
				try
				{
					Send(request);
				}
				catch (Exception ex)
				{
					error = ex;
				}

				try
				{
					if (error != null)
					{
						if (this.OnError != null)
							this.OnError(error, this);
					}
					else if (this.OnEmailNotify != null)
						this.OnEmailNotify(request, this);
				}
				catch
				{
					// A failing handler must not end the queue's thread.
				}

				lock (this.sync)
				{
					this.currentEmail = null;
				}
			}
		}

		private static void Send(EmailRequest request)
		{
			using (MailMessage message = new MailMessage())
			{
				message.From = new MailAddress(request.EmailFrom);
				AddAddresses(message.To, request.EmailTo);
				AddAddresses(message.CC, request.EmailCc);
				AddAddresses(message.Bcc, request.EmailBcc);
				message.Subject = request.EmailSubject;
				message.Body = request.EmailBodyMsg;
				message.IsBodyHtml = request.EmailIsHtmlBodyFormat;
				message.Priority = request.EmailPriority;
				if (!string.IsNullOrEmpty(request.EmailBodyEncoding))
				{
					message.BodyEncoding = Encoding.GetEncoding(request.EmailBodyEncoding);
					message.SubjectEncoding = message.BodyEncoding;
				}

				using (SmtpClient client = request.EmailAccountSmtpPort > 0
					? new SmtpClient(request.EmailAccountServer, request.EmailAccountSmtpPort)
					: new SmtpClient(request.EmailAccountServer))
				{
					client.DeliveryMethod = request.EmailDeliveryMethod;
					client.EnableSsl = request.EmailAccountSmtpSSL;
					// In seconds, like the service's email_connTimeOut setting.
					if (request.EmailAccountConnTimeOut > 0)
						client.Timeout = request.EmailAccountConnTimeOut * 1000;
					if (!string.IsNullOrEmpty(request.EmailAccountUser))
						client.Credentials = new NetworkCredential(request.EmailAccountUser, request.EmailAccountPassword);
					client.Send(message);
				}
			}
		}

		private static void AddAddresses(MailAddressCollection collection, string[] addresses)
		{
			if (addresses == null)
				return;
			foreach (string address in addresses)
			{
				if (!string.IsNullOrEmpty(address))
					collection.Add(address);
			}
		}
		#endregion
	}
}
