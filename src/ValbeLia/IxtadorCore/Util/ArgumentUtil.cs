using System;

namespace ValbeLia.IxtadorCore.Util
{
    public static class ArgumentUtil
    {
        /// <summary>
        /// Gives the argument back, or throws ArgumentNullException naming it when it is null.
        /// </summary>
        public static T VerifyMandatoryArgument<T>(this T argument, string argumentName)
        {
            if (argument == null)
                throw new ArgumentNullException(argumentName);
            return argument;
        }
    }
}
