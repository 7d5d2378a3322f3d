/*
 * Holds process-wide licensing state. The single Instance fixes the serial-number and licence file
 * locations, stores serial and activation data passed through its setters, and collects
 * termination requests. InitTermination raises TerminateFlag and queues a message.
 * LogTerminationMessages later logs and drains that queue without clearing the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using NLog;
using Lorlevex.Ixrivo.Framework.Log;
using LogManager = Lorlevex.Ixrivo.Framework.Log.LogManager;

namespace Lorlevex.Ixrivo.Framework.Util
{
    public class LicenceControl
    {
        /// <summary>
        /// Created on first use of the class; the private constructor keeps it the only instance.
        /// </summary>
        public static readonly LicenceControl Instance = new LicenceControl();

        private LicenceControl()
        {            
            // Both files sit in a Lorlevex folder under the machine-wide application data
            // directory. DirectoryInfo.ToString returns the path as given, trailing backslash
            // included, so the file names append directly.
            var configPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var configDir = new DirectoryInfo(string.Format("{0}\\Lorlevex\\", configPath));
            SerialNumberFile = new FileInfo(string.Format("{0}lorlevex.sn", configDir));
            LicenceFile = new FileInfo(string.Format("{0}lorlevex.lic", configDir));
        }

        public FileInfo SerialNumberFile { get; private set; }

        private string SerialNumber { get; set; }

        private DateTime TrialPeriodEnd { get; set; }

        private DateTime LastDate { get; set; }

        private DateTime SerialNumberGenerationData { get; set; }

        private string UserName { get; set; }

        private string Email { get; set; }

        private string Org { get; set; }

        private string Post { get; set; }

        private string Phone { get; set; }

        public FileInfo LicenceFile { get; private set; }

        private string ActivationCode { get; set; }

        private XElement XLicence { get; set; }


        /// <summary>
        /// Iterates a ToArray snapshot, so removing entries inside the loop does not break
        /// enumeration. Each message is logged as an error, with a notice that the application will
        /// be terminated, and then removed. Duplicates are removed one per pass until none remain.
        /// </summary>
        public void LogTerminationMessages()
        {
            foreach (var message in TerminationMessages.ToArray())
            {
                LogManager.Log(LogLevel.Error,
                               string.Format("LicenceControl: {0}. Приложение будет завершено.", message),
                               LogDomain.Info);
                TerminationMessages.Remove(message);
            }
        }

        /// <summary>
        /// Nothing in this class clears the flag once it is raised.
        /// </summary>
        public void InitTermination(string message)
        {
            TerminateFlag = true;
            TerminationMessages.Add(message);
        }

        /// <summary>
        /// Stores every value as given, without validation.
        /// </summary>
        public void SetSerialData(string sn, DateTime trialPeriodEnd, DateTime serialNumberGenerationDate, DateTime lastDate, string userName, string email, string org, string post, string phone)
        {
            SerialNumber = sn;
            TrialPeriodEnd = trialPeriodEnd;
            SerialNumberGenerationData = serialNumberGenerationDate;
            LastDate = lastDate;
            UserName = userName;
            Email = email;
            Org = org;
            Post = post;
            Phone = phone;
        }

        public void SetLicenceDate(string activationCode, XElement xlic)
        {
            ActivationCode = activationCode;
            XLicence = xlic;
        }

        public bool TerminateFlag;

        public readonly List<string> TerminationMessages = new List<string>();
    }
}
