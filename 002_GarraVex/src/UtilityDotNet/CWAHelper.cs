using System;
using System.IO;

namespace UtilityDotNet
{
    public class CWAHelper
    {
        /// <summary>
        /// The Obrotro folder under Program Files (x86), where an admin install keeps its files.
        /// </summary>
        public string GetProgramFilesObrotroLocation()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Obrotro");
        }
    }
}
