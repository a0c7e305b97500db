/*
 * Holds one registry value as RegistryManager reads and writes it: the subkey under the
 * application path, the value name, and the data as text.
 */
using Galritra.Logging;

namespace Galritra.ClientTools.Models
{
  public class RegistryItem
  {
    public string Key { get; set; }

    public string ValueData { get; set; }

    public string ValueName { get; set; }

    public override string ToString()
    {
      return new ObjectStringBuilder()
        .AppendProperty(nameof(this.Key), this.Key)
        .AppendProperty(nameof(this.ValueName), this.ValueName)
        .AppendProperty(nameof(this.ValueData), this.ValueData)
        .ToString();
    }
  }
}
