/*
 * Supplies the vendor and application name that RegistryManager joins into Software\vendor\name.
 * Its constructor throws ArgumentNullException when either one is empty.
 */
using Galritra.Logging;

namespace Galritra.ClientTools
{
  internal class RegistryManagerOptions
  {
    public string ApplicationName { get; set; }

    public string ApplicationVendor { get; set; }


    public override string ToString()
    {
      return new ObjectStringBuilder()
        .AppendProperty(nameof(this.ApplicationName), this.ApplicationName)
        .AppendProperty(nameof(this.ApplicationVendor), this.ApplicationVendor)
        .ToString();
    } 
  }
}
