/*
 * Holds four settable string properties for a device record, with no logic or checks.
 */
namespace VspdDTU;

public class DevInfo
{
	public string Identifier { get; set; }

	public string showID { get; set; }

	public string Name { get; set; }

	public string number { get; set; }
}
