/*
 * Turns a licence string, either from a file or from a database row, into a validation state, an
 * expiry, an installation name and a set of product flags. Each constructor copies the input into
 * both a byte buffer and a string and then calls Validate, which checks the fixed character layout
 * and a checksum. Product properties only test bits stored by a successful validation, so they are
 * all false unless Status is Valid.
 */
using System;
using System.IO;

namespace DataObjects
{
	public class NHLicence
	{
		protected string m_licence;

		protected ELicenceValidState m_validState = ELicenceValidState.NotValid;

		private DateTime m_expire;
		private string m_inst = string.Empty;
		private int m_prods = 0;

		private byte[] m_licBuff;

		public NHLicence(string lic) 
		{
			// Each char is cast to byte, so only its low eight bits reach m_licBuff and the later
			// checksum.
			char[] l = lic.ToCharArray();
			m_licBuff = new byte[l.Length];
			for(int i=0; i < l.Length; i++)
				m_licBuff[i] = (byte)l[i];
			m_licence = lic;

			Validate();
		}

		public NHLicence(byte[] licBuff) : 
			this(licBuff, licBuff.Length)
		{
		}

		/// <summary>
		/// Only the first size bytes are used, which lets GetLicenceFromFile drop trailing blanks
		/// without reallocating.
		/// </summary>
		public NHLicence(byte[] licBuff, int size)
		{
			m_licBuff = new byte[size];
			Buffer.BlockCopy(licBuff, 0, m_licBuff, 0, size);

			char[] licc = new char[size];
			Array.Copy(m_licBuff, licc, size);
			m_licence = new string(licc);

			Validate();
		}

		/// <summary>
		/// Position p tests bit 30 - p; for example, position 11 tests bit 19 (mask 524288).
		/// Meaningful positions run from 0 to 30.
		/// </summary>
		public bool HasProduct(int position)
		{
			return (m_prods & (1 << (30 - position))) != 0;
		}

		public bool InterfaceTelephones
		{
			get { return HasProduct(11);}
		}

		public bool InterfaceKeys
		{
			get { return HasProduct(13);}
		}

		public bool InterfacePayTV
		{
			get { return HasProduct(14);}
		}

		public bool AlmeVo
		{
			get { return HasProduct(1);}
		}

		public bool NewPos
		{
			get { return HasProduct(4); }
		}

        public bool MobilePOS
        {
            get { return HasProduct(27); }
        }

		public string Instalation
		{
			get { return m_inst; }
		}

		public string Value
		{
			get { return m_licence;}
		}
		
		public ELicenceValidState Status
		{
			get{ return m_validState;}
		}
		
		public DateTime Expire
		{
			get { return m_expire; }
		}

		/// <summary>
		/// Runs from the constructors, so an override executes before any subclass constructor
		/// body. Parse or Substring failures on a malformed or short value propagate to the caller.
		/// </summary>
		protected virtual void Validate()
		{
			// Reset first so that every early return below leaves the licence NotValid.
			m_validState = ELicenceValidState.NotValid;

			if(Value.Equals(string.Empty))
				return;
			
			int nhl = int.Parse(Value.Substring(0, 4));
			if(nhl == 48)
				return;
			
			string expData = Value.Substring(5,4);
			int exp = int.Parse(expData);
			DateTime expDate = DateTime.MinValue;
			
			// An expiry field of zero keeps DateTime.MinValue, so a matching checksum then gives
			// Expired. Otherwise the digits are MMYY, giving the first day of month MM in year
			// 2000 + YY.
			if(exp != 0)
			{
				expDate = new DateTime(2000 + int.Parse(expData.Substring(2, 2)), 
					int.Parse(expData.Substring(0, 2)), 1);
			}

			// Expiry dates more than six years from today are rejected.
			DateTime maxDate = DateTime.Today.AddYears(6);
			if(expDate > maxDate)
				return;

			string inst = Value.Substring(41);
			string iu = inst.ToUpper();
			// Installation text with any of these markers is rejected regardless of the checksum.
			if(iu.Contains("DEMO ")
				|| iu.Contains("FENMEBEX")
				|| iu.Contains("ALMEVO")
				|| iu.Contains("ONLY FOR")
				|| iu.Contains("DEMOSTR"))
				return;

			int serial = Convert.ToInt32(Value.Substring(10, 6), 16);
			int prod = Convert.ToInt32(Value.Substring(17, 8), 16);
			string nhcSerial = Value.Substring(26,14);
			int numSerial = 0;
			numSerial += int.Parse(nhcSerial.Substring(0, 4));
			numSerial += int.Parse(nhcSerial.Substring(4, 3));
			numSerial += int.Parse(nhcSerial.Substring(7, 2));
			numSerial += int.Parse(nhcSerial.Substring(9, 3));
			numSerial += int.Parse(nhcSerial.Substring(12, 2));

			int count = 0;
			// Sums the squared bytes of the installation text, so any change to that text alters
			// the checksum.
			for (int i = 41; i < m_licBuff.Length; i++)
			{
				int b = m_licBuff[i];
				count += b * b;
			}

			// The hex serial at characters 10-15 must equal the sum of SerialSin over the five
			// derived numbers.
			int checkSerial = SerialSin(nhl)
				+ SerialSin(exp)
				+ SerialSin(prod)
				+ SerialSin(numSerial)
				+ SerialSin(count);
			
			if (serial == checkSerial)
			{
				// Products, installation and expiry are stored only here, so an expired licence
				// reports no products.
				if (expDate >= DateTime.Today)
				{
					m_prods = prod;
					m_inst = inst;
					m_expire = expDate;
					m_validState = ELicenceValidState.Valid;
				}
				else
					m_validState = ELicenceValidState.Expired;
			}
			else
				m_validState = ELicenceValidState.NotValid;
		}

		/// <summary>
		/// Gives a value from 0 to 999999; for example, SerialSin(0) is 0.
		/// </summary>
		protected static int SerialSin(double val)
		{
			return Convert.ToInt32(Math.Truncate(Math.Abs(Math.Sin(val))*999999));
		}

		public static NHLicence GetLicenceFromFile()
		{
			try
			{
				// Obtiene la ubicacion del archivo por entorno
				string path = System.Environment.GetEnvironmentVariable("SystemRoot")
					+ "\\new.dat";

				byte[] buff;
				// Verifica si existe en el entorno
				if (!File.Exists(path))
				{

					// Sino obtiene la ruta del ensamblado
					System.Reflection.Assembly asm =
						System.Reflection.Assembly.GetEntryAssembly();

					string asmpath = asm.Location;
					path = Path.GetDirectoryName(asmpath) + "\\new.dat";

					// Lee el archivo de la ruta obtenida
					buff = File.ReadAllBytes(path);
				}
				else
					// Lee el archivo de licencias del entorno
					buff = File.ReadAllBytes(path);

				// Recorta espacios
				int len = buff.Length;
				while (buff[len - 1] <= 32) len--;

				// Y obtiene los datos de la licencia
				return new NHLicence(buff, len);

			}
			catch (IOException ex)
			{
				// File errors are flagged with IsFileError true; parse and layout errors fall to
				// the general handler.
				throw new LicenceException("File not found", ex, true);
			}
			catch (Exception ex)
			{
				throw new LicenceException("Licence error", ex, false);
			}
		}

		public static NHLicence GetLicenceFromDB(CNewSession session, decimal papocodi)
		{
			object o = session.GetValue("SELECT NLIC_OLDL FROM NHLIC.TNHT_NLIC " +
				"WHERE UPPER(NLIC_USER)=:LICUSER AND PAPO_CODI=:PAPO_CODI", 
				ParameterCollection.Set("LICUSER", session.DataUser.ToUpper()).Add("PAPO_CODI", papocodi));
			
			// No matching row gives null rather than an invalid licence object.
			if (o != null)
			{
				return new NHLicence(o.ToString());
			}
			else
				return null;
		}

		/// <summary>
		/// Devuelve una licencia creada a partir de un valor vacio,
		/// por lo que nunca es valida.
		/// </summary>
		/// <param name="nhlicsession"></param>
		/// <param name="papocodi"></param>
		/// <returns></returns>
		public static NHLicence GetLicenceFromNHLIC(CNewSession nhlicsession, decimal papocodi)
		{

			string o = string.Empty;
            return new NHLicence(o);
		}



	}

	public class LicenceException : Exception
	{
		private bool m_fileEx = false;

		/// <summary>
		/// Crea un error en la licencia
		/// </summary>
		/// <param name="msg">Mensaje de error</param>
		/// <param name="inn">Error desde fuente</param>
		/// <param name="isFile">Indica si el error es por acceso a archivo</param>
		public LicenceException(string msg, Exception inn, bool isFile):
			base(msg,inn)
		{
			m_fileEx = isFile;
		}

		/// <summary>
		/// Indica si la falla es por archivo
		/// </summary>
		public bool IsFileError 
		{
			get { return m_fileEx; }
		}
	}
}
