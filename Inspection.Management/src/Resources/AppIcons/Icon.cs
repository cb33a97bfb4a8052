namespace Inspection.Management.Resources.AppIcons
{
		public static class Icon
		{
				const string Path = "resource://Inspection.Management.Resources.AppIcons.";
				/// <summary>
				/// File names keep their own casing, which can differ from the constant name:
				/// BtnSearch points to Btnsearch.svg, and Finding_Mobileapp points to
				/// finding_mobapp.svg.
				/// </summary>
				public const string Action_more = Path + "action_more.svg";
				public const string Delete = Path + "Delete.svg";
				public const string Edit = Path + "Edit.svg";
				public const string Dashboard = Path + "Dashboard.svg";
				public const string Filedatatransfer = Path + "Filedatatransfer.svg";
				public const string BtnSearch = Path + "Btnsearch.svg";
				public const string BtnCross = Path + "Btncross.svg";
				public const string BtnComment = Path + "Btncomment.svg";
				public const string BtnEdit = Path + "Btnedit.svg";
				public const string IcCamera = Path + "ic_camera_icon.svg";
				public const string Expand_Collapse = Path + "expand_collapse.svg";
				public const string Expand_Collapse_Rev = Path + "expand_collapse_rev.svg";
				public const string Add_Note = Path + "add_note.svg";
				public const string Finding_Mobileapp = Path + "finding_mobapp.svg";
				public const string BtnCommentFilled = Path + "comment_filled.svg";
		}
}
