#pragma warning disable 1591
// Made from the resources by aapt (R.java), as the Xamarin build did; regenerate when a
// resource is added. Resource.Id and the others keep aapt's numeric values.

[assembly: global::Android.Runtime.ResourceDesignerAttribute("Pay4Me.Resource", IsApplication=true)]

namespace Pay4Me
{
	public partial class Resource
	{
		public partial class Id
		{
			// aapt resource value: 0x7F050014
			public const int Button0 = 2131034132;
			// aapt resource value: 0x7F05000A
			public const int Button1 = 2131034122;
			// aapt resource value: 0x7F05000B
			public const int Button2 = 2131034123;
			// aapt resource value: 0x7F05000C
			public const int Button3 = 2131034124;
			// aapt resource value: 0x7F05000D
			public const int Button4 = 2131034125;
			// aapt resource value: 0x7F05000E
			public const int Button5 = 2131034126;
			// aapt resource value: 0x7F05000F
			public const int Button6 = 2131034127;
			// aapt resource value: 0x7F050010
			public const int Button7 = 2131034128;
			// aapt resource value: 0x7F050011
			public const int Button8 = 2131034129;
			// aapt resource value: 0x7F050012
			public const int Button9 = 2131034130;
			// aapt resource value: 0x7F050013
			public const int ButtonMoreNumbers = 2131034131;
			// aapt resource value: 0x7F050015
			public const int ButtonPlus = 2131034133;
			// aapt resource value: 0x7F050002
			public const int add2listItem_check = 2131034114;
			// aapt resource value: 0x7F050003
			public const int add2listItem_name = 2131034115;
			// aapt resource value: 0x7F050004
			public const int add2listItem_number = 2131034116;
			// aapt resource value: 0x7F050001
			public const int add2list_btnAdd = 2131034113;
			// aapt resource value: 0x7F050000
			public const int add2list_listview = 2131034112;
			// aapt resource value: 0x7F050007
			public const int bListItem_name = 2131034119;
			// aapt resource value: 0x7F050008
			public const int bListItem_number = 2131034120;
			// aapt resource value: 0x7F050005
			public const int bList_lblBlackText = 2131034117;
			// aapt resource value: 0x7F050006
			public const int bList_listview = 2131034118;
			// aapt resource value: 0x7F05002D
			public const int btnLogin = 2131034157;
			// aapt resource value: 0x7F05002F
			public const int btnRegister = 2131034159;
			// aapt resource value: 0x7F050016
			public const int callbutton = 2131034134;
			// aapt resource value: 0x7F050017
			public const int deleteNumber = 2131034135;
			// aapt resource value: 0x7F05002A
			public const int edt_search = 2131034154;
			// aapt resource value: 0x7F050020
			public const int fragmentContainer = 2131034144;
			// aapt resource value: 0x7F05001A
			public const int historyFragment_listview = 2131034138;
			// aapt resource value: 0x7F050009
			public const int inputNumber = 2131034121;
			// aapt resource value: 0x7F050029
			public const int layout_contacts = 2131034153;
			// aapt resource value: 0x7F05002C
			public const int lblID = 2131034156;
			// aapt resource value: 0x7F050030
			public const int lblNotify = 2131034160;
			// aapt resource value: 0x7F05002E
			public const int lblReg = 2131034158;
			// aapt resource value: 0x7F05002B
			public const int listview_contacts = 2131034155;
			// aapt resource value: 0x7F05001B
			public const int listview_itemName = 2131034139;
			// aapt resource value: 0x7F05001C
			public const int listview_itemNumber = 2131034140;
			// aapt resource value: 0x7F05001D
			public const int listview_itemTime = 2131034141;
			// aapt resource value: 0x7F05001F
			public const int loginFragment_btnContinue = 2131034143;
			// aapt resource value: 0x7F05001E
			public const int loginFragment_inputNumber = 2131034142;
			// aapt resource value: 0x7F050038
			public const int menu_add2list = 2131034168;
			// aapt resource value: 0x7F050022
			public const int otpFragment_btnFinish = 2131034146;
			// aapt resource value: 0x7F050023
			public const int otpFragment_btnResend = 2131034147;
			// aapt resource value: 0x7F050021
			public const int otpFragment_inputOtp = 2131034145;
			// aapt resource value: 0x7F050028
			public const int regFragment_btnRegister = 2131034152;
			// aapt resource value: 0x7F050027
			public const int regFragment_lView = 2131034151;
			// aapt resource value: 0x7F050024
			public const int regItem_check = 2131034148;
			// aapt resource value: 0x7F050025
			public const int regItem_desc = 2131034149;
			// aapt resource value: 0x7F050026
			public const int regItem_price = 2131034150;
			// aapt resource value: 0x7F050032
			public const int rowBlack = 2131034162;
			// aapt resource value: 0x7F050034
			public const int rowHelp = 2131034164;
			// aapt resource value: 0x7F050036
			public const int rowLogout = 2131034166;
			// aapt resource value: 0x7F050035
			public const int rowRate = 2131034165;
			// aapt resource value: 0x7F050033
			public const int rowWhite = 2131034163;
			// aapt resource value: 0x7F050031
			public const int switchInvite = 2131034161;
			// aapt resource value: 0x7F050018
			public const int textContactRowName = 2131034136;
			// aapt resource value: 0x7F050019
			public const int textContactRowNumber = 2131034137;
			// aapt resource value: 0x7F050037
			public const int webView = 2131034167;
		}

		public partial class Layout
		{
			// aapt resource value: 0x7F020000
			public const int Add2list = 2130837504;
			// aapt resource value: 0x7F020001
			public const int Add2listItem = 2130837505;
			// aapt resource value: 0x7F020002
			public const int BlackList = 2130837506;
			// aapt resource value: 0x7F020003
			public const int BlackListItem = 2130837507;
			// aapt resource value: 0x7F020004
			public const int Call_layout = 2130837508;
			// aapt resource value: 0x7F020005
			public const int ContactRow = 2130837509;
			// aapt resource value: 0x7F020006
			public const int HistoryFragment = 2130837510;
			// aapt resource value: 0x7F020007
			public const int HistoryItem = 2130837511;
			// aapt resource value: 0x7F020008
			public const int loginLayout = 2130837512;
			// aapt resource value: 0x7F020009
			public const int Main = 2130837513;
			// aapt resource value: 0x7F02000A
			public const int otpLayout = 2130837514;
			// aapt resource value: 0x7F02000B
			public const int RegisterItem = 2130837515;
			// aapt resource value: 0x7F02000C
			public const int regLayout = 2130837516;
			// aapt resource value: 0x7F02000D
			public const int tab_main = 2130837517;
			// aapt resource value: 0x7F02000E
			public const int tab_setting = 2130837518;
			// aapt resource value: 0x7F02000F
			public const int WebLayout = 2130837519;
		}

		public partial class Menu
		{
			// aapt resource value: 0x7F040000
			public const int add2list_menu = 2130968576;
		}

		public partial class String
		{
			// aapt resource value: 0x7F030000
			public const int app_name = 2130903040;
			// aapt resource value: 0x7F030001
			public const int contacts_permission_granted = 2130903041;
			// aapt resource value: 0x7F030002
			public const int contacts_permissions_not_granted = 2130903042;
		}
	}
}
#pragma warning restore 1591
