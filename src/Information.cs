/*
 * Exposes static string properties for prompts, connection states and virtual serial port error
 * results, plus a public Hashtable created by the static constructor. Each property getter returns
 * null and each setter discards its value, so a read never reflects an earlier write. Init and the
 * instance constructor have empty bodies, so no call order is needed before the properties are
 * used.
 */
using System.Collections;

namespace VspdDTU
{
	public class Information
	{
		/// <summary>
		/// Runs once, before the first use of any static member of Information. It creates the
		/// shared table empty and assigns each private string, most of them an empty string.
		/// </summary>
		static Information()
		{
			Information.table = new Hashtable();
			Information.q = "";
			Information.r = "";
			Information.s = "";
			Information.t = "";
			Information.u = "";
			Information.v = "";
			Information.w = "";
			Information.x = "";
			Information.y = "";
			Information.z = "";
			Information.aa = "";
			Information.ab = "";
			// Casting 7 to char and calling ToString yields a one-character string holding the BEL
			// control character.
			Information.ac = ((char)7).ToString();
			// ad gets carriage return (13) and ae gets line feed (10), each as a one-character
			// string.
			Information.ad = ((char)13).ToString();
			Information.ae = ((char)10).ToString();
			Information.af = "";
			Information.ag = "";
			Information.ah = "";
			Information.ai = "";
			Information.aj = "";
			Information.ak = "";
			Information.al = "";
			Information.am = "";
			Information.an = "";
			Information.ao = "";
			Information.ap = "";
			Information.aq = "";
			Information.ar = "";
		}

		/// <summary>
		/// Calling this runs nothing itself, but as a static member access it makes sure the static
		/// constructor has run, so table exists afterwards.
		/// </summary>
		public static void Init()
		{
		}

		public static string Tip
		{
			// Returns null whatever was assigned before, since the setter stores nothing; callers
			// must cope with a null string.
			get { return null; }
			set { }
		}

		public static string DelVspdTip
		{
			get { return null; }
			set { }
		}

		public static string DelAllVspdTip
		{
			get { return null; }
			set { }
		}

		public static string ResetVspdTip
		{
			get { return null; }
			set { }
		}

		public static string AddComFail
		{
			get { return null; }
			set { }
		}

		public static string ConnState_OK
		{
			get { return null; }
			set { }
		}

		public static string ConnState_Error
		{
			get { return null; }
			set { }
		}

		public static string ConnState_Dis
		{
			get { return null; }
			set { }
		}

		public static string ConnState_ResetConn
		{
			get { return null; }
			set { }
		}

		public static string ConnState_UnOpen
		{
			get { return null; }
			set { }
		}

		public static string ConnState_Monitor
		{
			get { return null; }
			set { }
		}

		public static string Connstate_OpenFail
		{
			get { return null; }
			set { }
		}

		public static string ConnState_OpenFail_Repeat
		{
			get { return null; }
			set { }
		}

		public static string GetWebState_Fail
		{
			get { return null; }
			set { }
		}

		public static string Creat_VSPD_Error
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorFailed
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorInvalidParameter
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorAlreadyInitialized
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorInsufficientBuffer
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorInvalidLicense
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorIncompatibleVersions
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorPortAlreadyExists
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorNoSuchPort
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorNoMoreItems
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorPortAttached
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorPortInUse
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorMarkedForDeletion
		{
			get { return null; }
			set { }
		}

		public static string ftvspcErrorOperationUnsupported
		{
			get { return null; }
			set { }
		}

		/// <summary>
		/// Has only a getter, and it yields null, so comparing it with any non-null language name
		/// is false.
		/// </summary>
		public static string Lang
		{
			get { return null; }
		}

		/// <summary>
		/// Instances hold no state, because every field and property is static.
		/// </summary>
		public Information()
		{
		}

		/// <summary>
		/// Starts as an empty Hashtable; as a public field, other code can add entries or replace
		/// the reference.
		/// </summary>
		public static Hashtable table;

		private static string q;

		private static string r;

		private static string s;

		private static string t;

		private static string u;

		private static string v;

		private static string w;

		private static string x;

		private static string y;

		private static string z;

		private static string aa;

		private static string ab;

		private static string ac;

		private static string ad;

		private static string ae;

		private static string af;

		private static string ag;

		private static string ah;

		private static string ai;

		private static string aj;

		private static string ak;

		private static string al;

		private static string am;

		private static string an;

		private static string ao;

		private static string ap;

		private static string aq;

		private static string ar;
	}
}
