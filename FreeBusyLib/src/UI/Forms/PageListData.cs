/*
 * What the main window keeps in the Tag of a group page and of a Move To Group menu item: the
 * group and the contact list that shows it. The third constructor argument (the page's invite
 * panel) is always passed null and is not kept.
 */
using System;
using System.Windows.Forms;
using FreeBusyLib.Data;

namespace FreeBusyLib.UI.Forms
{
	/// <summary>
	/// A group with its contact list.
	/// </summary>
	public class PageListData
	{
		private Profile _group;
		private ListView _listControl;

		public PageListData(Profile group, ListView listControl)
		{
			_group = group;
			_listControl = listControl;
		}

		public PageListData(Profile group, ListView listControl, Panel invitePanel) : this(group, listControl)
		{
		}

		public Profile Group
		{
			get { return _group; }
		}

		public ListView ListControl
		{
			get { return _listControl; }
		}
	}
}
