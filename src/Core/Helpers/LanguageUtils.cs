using System;
using Norbezo.Models;

namespace Launcher.Core.Helpers
{
    public static class LanguageUtils
    {
        /// <summary>
        /// The language whose enum name is the given text, as the data files write it.
        /// </summary>
        public static ELanguage GetLanguage(string name)
        {
            return (ELanguage)Enum.Parse(typeof(ELanguage), name, true);
        }
    }
}
