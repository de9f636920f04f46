/*
 * Runs at most one background mail send at a time. Send creates the single instance under s_Lock,
 * and its constructor starts a background thread running Operation. Operation first starts the
 * program registered for mailto links through TestMail; if that succeeds, it mails the given file
 * through SMTP using Mailer's server and sender address. When the thread ends, whether the send
 * succeeded or failed, it clears s_MailSender so a later Send can start. Dispose blocks all
 * further sends and aborts one that is running.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Diagnostics;
using System.IO;

using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace com.bravoro.zendetro.util
{
	public class MailSendAdaptor
	{
        
		[ DllImport( "Mapi32.dll", EntryPoint = "MAPISendDocuments" )]
		public static extern uint MAPISendDocuments(int ulUIParam, string lpszDelimChar, string lpszFullPaths, string lpszFileNames, uint ulReserved);

		private Thread m_Thread;
		private string m_FullNames;
		private string m_FileNames;
		private string m_Delimiter;
        /// <summary>
        /// Returns true only after the mailto handler's program has been started and has waited up
        /// to 2000 ms for input idle; any exception along the way gives false.
        /// </summary>
        private static bool TestMail()
        {
            try
            {
            string progId = String.Empty;
            RegistryKey rk = Registry.ClassesRoot.OpenSubKey( "mailto\\shell\\open\\command" );
            if (rk != null)
            {
                progId = (string)rk.GetValue("");
                rk.Close();
            }
            if (progId != null && progId.Length > 0 )
            {
                // The command text is cut just after ".exe", so a value such as
                // "C:\App\client.exe" /x becomes C:\App\client.exe, and the next step rebuilds it
                // as C:\App\client.
                progId = progId.Replace( "\"", "" );
                int exeEnd = progId.IndexOf( ".exe", StringComparison.OrdinalIgnoreCase );
                if (exeEnd >= 0)
                    progId = progId.Substring( 0, exeEnd + 4 );
                progId = Path.GetDirectoryName(progId) + "\\" + Path.GetFileNameWithoutExtension(progId);
                Process p = System.Diagnostics.Process.Start(progId);
                p.WaitForInputIdle(2000);
                return true;
            }

            }
            catch (Exception)
            {
            }
            return false;
        }

		/// <summary>
		/// Exceptions from the launch and the send are swallowed, so the reset below always runs.
		/// </summary>
		private void Operation()
		{
			try
			{
				if(TestMail())
                SendEmail(m_FullNames);
			}
			catch (Exception)
			{
			}

			// Clearing the instance under the lock reopens Send for the next request.
			lock( s_Lock )
			{
				s_MailSender = null;
			}
		}

		/// <summary>
		/// Sets s_Disposed so that every later Send returns false, then aborts the thread of any
		/// send still running.
		/// </summary>
		public static void Dispose()
		{
			lock (s_Lock)
			{
				s_Disposed = true;

				if( s_MailSender != null )
					s_MailSender.m_Thread.Abort();
			}
		}

        /// <summary>
        /// Sends to Mailer.From from Mailer.From through Mailer.SmtpServer, with the file at the
        /// given path added as a linked resource of the HTML view.
        /// </summary>
        private static void SendEmail(string llValueChange)
        {
            MailMessage mail = new MailMessage();
            mail.From = new MailAddress(Mailer.From);
            mail.To.Add(Mailer.From);
            mail.Subject = "This is an email";

            AlternateView plainView = AlternateView.CreateAlternateViewFromString("This is my plain text content, viewable by those clients that don't support html", null, "text/plain");
            AlternateView htmlView = AlternateView.CreateAlternateViewFromString("Here is an embedded image.<img src=cid:companylogo>", null, "text/html");
            
            // Create a resource to embedded the image file
            LinkedResource res = new LinkedResource(llValueChange);
            // Add the resource to the html view
            htmlView.LinkedResources.Add(res);
            mail.AlternateViews.Add(plainView);
            mail.AlternateViews.Add(htmlView);

          
            SmtpClient smtp = new SmtpClient(Mailer.SmtpServer);
            smtp.Send(mail);
        }
		/// <summary>
		/// Starts the worker thread as a background thread, so it does not keep the process alive.
		/// </summary>
		private MailSendAdaptor( string fullNames, string fileNames, string delimiter )
		{
			m_FullNames = fullNames;
			m_FileNames = fileNames;
			m_Delimiter = delimiter;

			m_Thread = new Thread( new ThreadStart( this.Operation ) );
            m_Thread.IsBackground = true;
            m_Thread.Start();
		}

		private static MailSendAdaptor s_MailSender = null;
		private static bool s_Disposed = false;
		private static object s_Lock = new object();

		/// <summary>
		/// Returns true only when no send is running and Dispose has not been called; otherwise
		/// nothing is started and the request is dropped.
		/// </summary>
		public static bool Send( string fullNames, string fileNames, string delimiter )
		{
			lock( s_Lock )
			{
				if (s_MailSender == null && !s_Disposed )
				{
					s_MailSender = new MailSendAdaptor( fullNames, fileNames, delimiter );
					return true;
				}
				else
				{
					return false;
				}
			}
		}
	}

}
