/*
 * Builds package modules from a plain text list. Create reads a file, splits each line on '~' into
 * a name and a comment, and wraps them in a DefaultFunction. It then hands that object, with the
 * solution, to a new ProjectModule. DefaultFunction answers the module information interface
 * mostly with fixed values. Only the name and comment vary, and both paths are derived from the
 * calling assembly's directory.
 */
using System;

namespace PTLCompilerServices.PTLRipper
{
    public class DefaultFunction : ProjectDescriptors.IInformation
    {
        private string _name;
        private string _comment;
        private string _directory;

        /// <summary>
        /// The directory comes from the location of the assembly returned by GetCallingAssembly and
        /// is read once here. FileName and OutputDirectory both append to it with backslash
        /// separators.
        /// </summary>
        internal DefaultFunction(string name, string comment)
        {
            _name = name;
            _comment = comment;
            _directory = System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetCallingAssembly().Location);
        }

        #region IInformation Members

        public string Name
        {
            get { return _name; }
        }

        public string FileName
        {
            get { return _directory + "\\EL"; }
        }

        public PTLRuntime.Shared.ProgramLanguage ModuleLanguage
        {
            get { return PTLRuntime.Shared.ProgramLanguage.Eltrader; }
        }

        public PTLRuntime.Shared.ProjectType ModuleType
        {
            get { return PTLRuntime.Shared.ProjectType.Package; }
        }

        public string ModuleTypeName
        {
            get { return "Package"; }
        }

        public string Comments
        {
            get { return _comment; }
        }

        public string Version
        {
            get { return "1.0"; }
        }

        public string Author
        {
            get { return "Example Corp Development"; }
        }

        public string Company
        {
            get { return "Example Corp"; }
        }

        public string Copyright
        {
            get { return "(C) Example Corp"; }
        }

        /// <summary>
        /// Evaluated on each read, so two reads can return different times.
        /// </summary>
        public DateTime DateOfCreation
        {
            get { return DateTime.Now; }
        }

        public DateTime ExpirationDate
        {
            // A DateTime of zero ticks, equal to DateTime.MinValue.
            get { return new DateTime(0); }
        }

        public string Password
        {
            get { return ""; }
        }

        public string OutputDirectory
        {
            get { return _directory + "\\Packages\\EL\\"; }
        }

        #endregion

        /// <summary>
        /// Reads the whole file in one call, then creates one module for each non-empty line.
        /// </summary>
        public static void Create(ProjectDescriptors.Solution sol)
        {
            string fileName = @"C:\function.txt";
            // FileMode.Open throws if the file does not exist, and the file is opened for reading
            // only.
            System.IO.FileStream fs = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            System.IO.StreamReader sr = new System.IO.StreamReader(fs);
            string all = sr.ReadToEnd();
            // Splits on both '\r' and '\n', so blank lines with either line ending are dropped.
            string[] lines = all.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[] parts;
            DefaultFunction df;
            foreach (string line in lines)
            {
                // Empty pieces are dropped, so "a~~b" still gives name "a" and comment "b". Each
                // line needs at least two non-empty pieces or parts[1] throws, and any piece after
                // the second is ignored.
                parts = line.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries);
                df = new DefaultFunction(parts[0].Trim(), parts[1].Trim());
                // The new ProjectModule is not stored here. Any effect comes from its constructor,
                // which receives df, the solution and true.
                new ProjectDescriptors.ProjectModule(df, sol, true);
            }
            sr.Close();
            fs.Close();
        }
    }
}
