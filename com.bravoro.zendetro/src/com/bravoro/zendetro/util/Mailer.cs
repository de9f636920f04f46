using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.IO;
using System.Net.Mail;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Reflection.Emit;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.bravoro.zendetro.commons.connection;
using CommonLib.Logs;

using System.Xml.Serialization;
using com.bravoro.zendetro;

namespace com.bravoro.zendetro.util
{
    /// <summary>
    /// Осуществляет доставку сообщений по протоколу SMTP.
    /// </summary>
    public class Mailer
    {
        /// <summary>
        /// Имя сервера, через который осуществляется отправка почты.
        /// </summary>
        private static string mailerServerName = "";
        /// <summary>
        /// Имя пользователя, через учетную запись которого отправляется почта.
        /// </summary>
        private static string mailerUserName = "";
        /// <summary>
        /// Пароль
        /// </summary>
        private static string mailerPassword = "";
        /// <summary>
        /// Профиль использует SSL?
        /// </summary>
        private static bool mailerUseSSL = false;
        /// <summary>
        /// Профиль использует аутентификацию?
        /// </summary>
        private static bool mailerUseAutentication=false;
        /// <summary>
        /// В миллисекундах
        /// </summary>
        private static int mailerTimeOut = 100000;
        private static int mailerPort = 25;
        /// <summary>
        /// Отправитель почты.
        /// </summary>
        private static string senderEmailAddress = "";
        /// <summary>
        /// Адрес отправителя почты.
        /// </summary>
        public static string From
        {
            get
            {
                return senderEmailAddress;
                
            }
            set
            {
                senderEmailAddress = value;
            }
        }
        /// <summary>
        /// Имя сервера, через который осуществляется отправка почты.
        /// </summary>
        public static string SmtpServer
        {
            get
            {
                return mailerServerName;

            }
            set
            {
                mailerServerName = value;
            }
        }
        public static string Login
        {
            get
            {
                return mailerUserName;

            }
            set
            {
                mailerUserName = value;
            }
        }
        public static string Password
        {
            get
            {
                return mailerPassword;

            }
            set
            {
                mailerPassword = value;
            }
        }
        public static bool UseSSL
        {
            get
            {
                return mailerUseSSL;

            }
            set
            {
                mailerUseSSL = value;
            }
        }
        public static bool UseAutentication
        {
            get
            {
                return mailerUseAutentication;

            }
            set
            {
                mailerUseAutentication = value;
            }
        }
        public static int TimeOut
        {
            get
            {
                return mailerTimeOut;

            }
            set
            {
                mailerTimeOut = value;
            }
        }
        public static int Port
        {
            get
            {
                return mailerPort;

            }
            set
            {
                mailerPort = value;
            }
        }

        /// <summary>
        /// Отправка почты в отдельном threadPool потоке.
        /// </summary>
        /// <param name="state">Массив из следующих элементов:
        /// 0-массив из следующих элементов:
        /// -адреса получателей,
        /// -тема сообщения,
        /// -текст сообщения,
        /// -имя файла (или массив имен файлов) встраиваемых изображений,
        /// -boolean-bugreport (если true, то письмо отправляется по заданному в коде адресу),
        /// -имя файла-вложения
        /// 1-делегат вызова метода по окончанию отправки почтового сообщения.
        /// </param>
        private static void SendMailCallback(object state)
        {
            // Every failure inside the send, including a bad cast of the state array, is caught
            // by the outer catch, which still reports it through the callback when one is given.
            SendMailCallbackDelegate callBack = null;
            try
            {
            Object[] array = (Object[])state;

            // The callback may be null; bug reports queue it as null, so every call to it is
            // guarded.
            callBack = (SendMailCallbackDelegate)array[1];
                Object[] conn = (Object[])array[0];

            string file = null;
            MailMessage mail = new MailMessage();
            bool bugreport = false;
            // Only a real Boolean true in slot 4 switches to bug-report mode; then slot 0 is
            // ignored and the fixed bug-report sender and recipient are used instead.
            if(conn.Length>4 && conn[4] is Boolean && ((Boolean)conn[4]) == true)
            {
                mail.From = new MailAddress(Const.bugReportFromEmail);
                mail.To.Add(Const.bugReportToEmail);
                bugreport = true;
                // Slot 5 is an optional attachment path, and it is read only in bug-report mode.
                if(conn.Length>5)
                    file = (String)conn[5];
            }
            else
            {
                try
                {
                    mail.From = new MailAddress(From);
                    // Slot 0 must be a string array here; null and empty entries are skipped,
                    // while a malformed address throws and goes to the catch below.
                    foreach (string address in (string[])conn[0])
                        if ((address != null)&&( address != ""))
                          mail.To.Add(address);
                }
                catch (Exception ex)
                {
                    // A bad sender or recipient still reports back through the callback, with the
                    // exception message as the result, and nothing is sent.
                    Hashtable res1 = new Hashtable();
                    res1["address"] = conn[0];
                    res1["subject"] = conn[1];
                    res1["message"] = conn[2];
                    res1["result"] = ex.Message;
                    try
                    {
                        if (callBack != null) callBack(res1);
                    }
                    catch
                    {
                    }
                    return;
                }
            }
            mail.Subject = (string)conn[1];

            // The plain view is added before the HTML view in every branch, so clients that prefer
            // the last alternative show the HTML.
            AlternateView plainView = AlternateView.CreateAlternateViewFromString((string)conn[2], null, "text/plain");
            

            string attachments = null; string[] attachments2 = null;
            // Slot 3 is either one image path or an array of paths; anything else, including null,
            // leaves both null and takes the plain HTML branch.
            if (conn[3] is string) { attachments = (string)conn[3]; }
            else { attachments2 = (string[])conn[3]; }
            
            if (attachments != null) {
                // The content id in the img tag must match the ContentId of the linked resource,
                // or the image shows as a broken link.
                AlternateView htmlView = AlternateView.CreateAlternateViewFromString((string)conn[2] + "\r\n Embedded image <img src=cid:companylogo>", null, "text/html");
                // Create a resource to embedded the image file                               
                LinkedResource res = new LinkedResource(attachments);
                // Set the resource content id
                res.ContentId = "companylogo";
                // Add the image as a resource in the alternate text
                htmlView.LinkedResources.Add(res);


                mail.AlternateViews.Add(plainView);                                          

                mail.AlternateViews.Add(htmlView);
            }
            else if (attachments2 != null)
            {
               // Each image gets its own content id, made from its index: with two files the tags
               // are cid:companylogo0 and cid:companylogo1.
               string text= (string)conn[2] + "<BR> Embedded image ";
               for (int i = 0; i < attachments2.Length; i++)
               {
                   text+="<img src=cid:companylogo"+i+"><BR>";
               }
                AlternateView htmlView = AlternateView.CreateAlternateViewFromString(text, null, "text/html");
                // Create a resource to embedded the image file
                for (int i = 0; i < attachments2.Length; i++)
               {
                // A missing image file throws here, and the outer catch drops the whole send
                // and reports the error through the callback.
                LinkedResource res = new LinkedResource(attachments2[i]);
                // Set the resource content id
                res.ContentId = "companylogo"+i;
                // Add the image as a resource in the alternate text
                htmlView.LinkedResources.Add(res);
               }
                mail.AlternateViews.Add(plainView);

                mail.AlternateViews.Add(htmlView);
            }
            else
            {
                AlternateView htmlView = AlternateView.CreateAlternateViewFromString((string)conn[2], null, "text/html");
                mail.AlternateViews.Add(plainView);
                mail.AlternateViews.Add(htmlView);
            }
            if(!String.IsNullOrEmpty(file))
                mail.Attachments.Add(new System.Net.Mail.Attachment(file));
            SmtpClient smtp;
            if (bugreport)
            {
                // Bug reports use their own fixed server and credentials and always port 25, but
                // they still take SSL, the authentication flag and the timeout from the user
                // profile.
                smtp = new SmtpClient(Const.bugReportSMTPServer);
                if (UseAutentication)
                    smtp.Credentials = new NetworkCredential(Const.bugReportSMTPLogin, Const.bugReportSMTPPassword);
                smtp.EnableSsl = UseSSL;
                smtp.Port = 25;
                smtp.Timeout = TimeOut;
            }
            else
            {
                smtp = new SmtpClient(mailerServerName);
                if (UseAutentication)
                    smtp.Credentials = new NetworkCredential(Login, Password);
                smtp.EnableSsl = UseSSL;
                smtp.Port = Port;
                smtp.Timeout = TimeOut;
            }

            {// результаты
                // The callback receives a Hashtable with address, subject, message and result;
                // result is "OK" on success or the exception message on failure.
                Hashtable res = new Hashtable();
                res["address"] = conn[0];
                res["subject"] = conn[1];
                res["message"] = conn[2];
                try
                {
                    smtp.Send(mail);
                    res["result"] = "OK";
                }
                catch (Exception ex)
                {
                    res["result"] = ex.Message;
                }
                finally
                {
                    mail.Dispose();
                    smtp.Dispose();
                }
                try
                {
                    // An exception thrown by the callback is swallowed so that it cannot escape
                    // the worker thread.
                    if (callBack != null) callBack(res);
                }
                catch
                {
                }
            }

            }catch (Exception err)
            {
                Hashtable errRes = new Hashtable();
                errRes["result"] = err.Message;
                try
                {
                    if (callBack != null) callBack(errRes);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Отправка почты.
        /// </summary>
        /// <param name="address">Адрес получателя сообщения.</param>
        /// <param name="subject">Тема почты.</param>
        /// <param name="text">Текст почты.</param>
        /// <param name="fileNames">Имя файла встраиваемого изображения.</param>
        /// <param name="callBack">Делегат, вызываемый по окончанию отправки.</param>
        public static void BeginSend(string[] address, string subject, string text, string fileNames, SendMailCallbackDelegate callBack)
        {
                // This returns at once; the result arrives later through the callback on a worker
                // thread.
                SeparateThread.QueueUserWorkItem(new WaitCallback(SendMailCallback), new object[] { new object[] { address, subject, text, fileNames }, callBack });
        }

        public static bool BeginSend(string[] address, string subject, string text, Bitmap bm, SendMailCallbackDelegate callBack)
        {
            // Every call gets its own temp path, so a second screenshot cannot overwrite the first
            // before the earlier mail has read it.
            string filename = TmpFileName;
            try
            {
                bm.Save(filename);


            }
            catch (Exception)
            {
                // Returns false when the bitmap cannot be saved, and nothing is queued in that
                // case.
                return false;
            }
            BeginSend(address, subject, text, filename, callBack);
            return true;
        }

        public static string TmpFileName
        {
            get
            {
                System.Threading.Thread.Sleep(2);
                return System.IO.Path.GetTempPath( ) + "shot" + Guid.NewGuid().ToString("N") + ".bmp";
            }
        }
        public static void SendBugReport(string header, string comments, Image[] images)
        {

            List<string> attachments = new List<string>();
            for (int i = 0; i < images.Length; i++)
            {
               if(images[i]!=null)
               {
               try
               {
                // Screenshots are saved under index-numbered temp names; null images and images
                // that fail to save are left out, so the indexes may have gaps.
                string filename = System.IO.Path.GetTempPath( ) + "shot"+i + ".bmp";
                images[i].Save(filename);
                 attachments.Add(filename);
               }
               catch
               {
               }
               }
            }
            string eventLogsPath = null;

            try
            {
                // Logging is paused while the log file is read; ResumeLog in the finally below
                // runs even if the read throws.
                if (Logger.FInstance != null)
                    Logger.FInstance.PauseLog();


                string text = "";

                int maxSize = 10000;

                FileInfo fi = new FileInfo(Application.StartupPath + "\\event.logs");

                long length = fi.Length;
                // Only the last 10000 bytes of the log are sent, and each byte is turned into a
                // char one to one, so multi-byte text comes out garbled.
                if (length > maxSize)
                {
                    FileStream fs = fi.OpenRead();

                    byte[] data = new byte[maxSize];

                    fs.Position = length - maxSize;
                    // Only maxSize - 1 bytes are read, so the last byte of the buffer stays zero.
                    fs.Read(data, 0, maxSize - 1);

                    for (int i = 0; i < data.Length; i++)
                        text += (char)data[i];

                    fs.Close();
                }
                else
                {
                    text = File.ReadAllText(Application.StartupPath + "\\event.logs");
                }

                // The log tail is written to a temp copy and that copy is attached, not the live
                // log file.
                eventLogsPath = System.IO.Path.GetTempPath( ) + "event.logs";
                System.IO.File.WriteAllText(eventLogsPath, text);
            }
            catch
            {
            }
            finally
            {
                if (Logger.FInstance != null)
                    Logger.FInstance.ResumeLog();
            }


            string buildInfo = "";
            try
            {
                buildInfo = "Build Version: " + Assembly.GetEntryAssembly().GetName().Version.ToString( ) + " \n";
            }
            catch { }

            buildInfo += "Active connection(s):\n ";

            // Only connections whose status string equals "connected.ok" are listed with their
            // login and server.
            foreach (Connection conn in BaseApplication.App.ConnectionList)
            {
                if (conn.Connected == "connected.ok")
                    buildInfo += "User: " + conn.OrdersLogin + " on \"" + conn.OrdersServerURL + "\";\n";
            }
            comments = buildInfo + comments;
            // The bug-report flag in slot 4 makes the sender use the fixed bug-report addresses;
            // the null callback means the result is dropped.
            SeparateThread.QueueUserWorkItem(new WaitCallback(SendMailCallback), new object[] { new object[] { Const.bugReportToEmail, header, comments, attachments.ToArray(), true, eventLogsPath }, null });
        }
    }
}
