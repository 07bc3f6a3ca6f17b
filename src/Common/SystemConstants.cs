using System;
using System.IO;

namespace Pegasus.Common.Constants
{
    public static class SystemConstants
    {
        /// <summary>
        /// The machine-wide application data folder of the product.
        /// </summary>
        public static readonly string CommonAppFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Pegasus");
    }
}
