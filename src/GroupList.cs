/*
 * Holds ten settable string properties for a group record. Every field, count_device and
 * created_at included, is a string, so callers must parse any number or date themselves.
 */
namespace VspdDTU;

public class GroupList
{
	public string devID { get; set; }

	public string AccountId { get; set; }

	public string acc_name { get; set; }

	public string org_id { get; set; }

	public string org_name { get; set; }

	public string Name { get; set; }

	public string transfer_groups { get; set; }

	public string count_device { get; set; }

	public string created_at { get; set; }

	public string operation { get; set; }
}
