namespace VspdDTU;

/// <summary>
/// Plain record for one group synced from the remote account. Every field, including count_device
/// and created_at, is kept as a string with no parsing or validation, so callers must convert and
/// handle null themselves.
/// </summary>
public class GroupList
{
	private string bt;

	private string bu;

	private string bv;

	private string bw;

	private string bx;

	private string bz;

	private string ca;

	private string cb;

	private string cc;

	private string cd;

	public string devID
	{
		get
		{
			return bt;
		}
		set
		{
			bt = value;
		}
	}

	public string AccountId
	{
		get
		{
			return bu;
		}
		set
		{
			bu = value;
		}
	}

	public string acc_name
	{
		get
		{
			return bv;
		}
		set
		{
			bv = value;
		}
	}

	public string org_id
	{
		get
		{
			return bw;
		}
		set
		{
			bw = value;
		}
	}

	public string org_name
	{
		get
		{
			return bx;
		}
		set
		{
			bx = value;
		}
	}

	public string Name
	{
		get
		{
			return bz;
		}
		set
		{
			bz = value;
		}
	}

	public string transfer_groups
	{
		get
		{
			return ca;
		}
		set
		{
			ca = value;
		}
	}

	/// <summary>
	/// Held as text, not a number; an unset value is null, not zero.
	/// </summary>
	public string count_device
	{
		get
		{
			return cb;
		}
		set
		{
			cb = value;
		}
	}

	public string created_at
	{
		get
		{
			return cc;
		}
		set
		{
			cc = value;
		}
	}

	public string operation
	{
		get
		{
			return cd;
		}
		set
		{
			cd = value;
		}
	}
}
