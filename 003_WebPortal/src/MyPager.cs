/*
 * Renders a custom pager for a Telerik grid table view. The left panel holds a drop-down of nearby
 * page numbers, a text box and a Go button. The right panel holds a status label, a page counter
 * and Back/Next buttons. The constructor builds all children at once, and OnPreRender refreshes
 * the drop-down, the text box, the button states and the status text on each request. Every
 * navigation handler sets the shared view's zero-based CurrentPageIndex and then calls Rebind.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Telerik.Web.UI;

namespace NortaZo.TC.WebPortal
{
	internal class MyPager : Control
	{
		private GridPagingManager paging;
		private GridTableView tableView;
		private DropDownList ddlPageNumber;
		private RadTextBox tbPageSelect;
		private RadButton btnBack;
		private RadButton btnNext;
		/// <summary>
		/// Text copied into lblGridStatus during OnPreRender; it can only be set through the
		/// write-only GridStatus property.
		/// </summary>
		private string _gridStatus;
		private RadLabel lblGridStatus;

		//Constructor
		public MyPager(GridPagingManager paging, GridTableView tableView)
		{
			this.paging = paging;
			this.tableView = tableView;
			// Creates the child controls and wires their handlers as soon as the pager is
			// constructed, so the fields used by OnPreRender and the handlers are never null.
			EnsureChildControls();
		}

		public string GridStatus
		{
			set { _gridStatus = value; }
		}

        protected override void CreateChildControls()
		{
			var panel1 = new Panel();

			panel1.Controls.Add(new LiteralControl("&nbsp;"));

			panel1.Controls.Add(new LiteralControl("Select a page or enter a page number: "));
			//this is the same code as for built-in pager
			ddlPageNumber = new DropDownList();
			ddlPageNumber.ID = "ddlPageNumber1";
			ddlPageNumber.EnableViewState = true;
			ddlPageNumber.SelectedIndexChanged += ddlPageNumber_SelectedIndexChanged;
			// Choosing a number posts back straight away and runs
			// ddlPageNumber_SelectedIndexChanged.
			ddlPageNumber.AutoPostBack = true;
			panel1.Controls.Add(ddlPageNumber);

			panel1.Controls.Add(new LiteralControl("&nbsp;"));

			tbPageSelect = new RadTextBox { ID = "tbPageSelect1", Columns = 3 };
			panel1.Controls.Add(tbPageSelect);

			var goButton = new RadButton { ID = "btnPageGo1", Text = "Go", UseSubmitBehavior = false };
			goButton.Click += BtnPageGoClick;
			panel1.Controls.Add(goButton);

			//finally add the panel to the control hierarchy
			Controls.Add(panel1);

			//align the panel to the left
			panel1.Attributes.CssStyle.Add("float", "left");

			//this will be the row with the Back and Next buttons, aligned to the right
			var panel2 = new Panel();
			panel2.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));
            lblGridStatus = new RadLabel { EnableViewState = true };
			panel2.Controls.Add(lblGridStatus);

			panel2.Controls.Add(new LiteralControl("&nbsp;&nbsp;"));
			// This counter text is fixed when the children are created, and OnPreRender does not
			// update it.
			panel2.Controls.Add(new LiteralControl("Page " + (tableView.CurrentPageIndex + 1) + " of " +
													tableView.PageCount));
			panel2.Controls.Add(new LiteralControl("&nbsp;"));

			btnBack = new RadButton();
			btnBack.ID = "btnBack1";
			btnBack.Text = "Back";
			btnBack.UseSubmitBehavior = false;
			btnBack.Click += btnBackClick;

			panel2.Controls.Add(btnBack);

			panel2.Controls.Add(new LiteralControl("     "));

			btnNext = new RadButton();
			btnNext.ID = "btnNext1";
			btnNext.Text = "Next";
			btnNext.UseSubmitBehavior = false;
			btnNext.Click += btnNextClick;

			panel2.Controls.Add(btnNext);

			Controls.Add(panel2);
			//align the panel to the right
			panel2.Attributes.CssStyle.Add("float", "right");
		}

		protected override void OnPreRender(EventArgs e)
		{
			//add page numbers (10 before and 10 after current page)
			int currentPageOneBased = tableView.CurrentPageIndex + 1;
			// The window is clipped at page 1 and at PageCount. With page 25 of 30, start is 15
			// and count is 30+1-15=16, which lists pages 15 to 30.
			int start = (currentPageOneBased - 10) < 1 ? 1 : currentPageOneBased - 10;
			int count = (currentPageOneBased + 10) > tableView.PageCount
							? tableView.PageCount + 1 - start
							: currentPageOneBased + 11 - start;
			ddlPageNumber.Items.Clear();
			ddlPageNumber.Items.AddRange(Enumerable.Range(start, count).Select(n => new ListItem(n.ToString())).ToArray());

			//select current page in the combobox
			ddlPageNumber.SelectedIndexChanged -= ddlPageNumber_SelectedIndexChanged;
			// The index is the current page's offset from start, so page 25 with start 15 selects
			// index 10.
			ddlPageNumber.SelectedIndex = (currentPageOneBased - start);
			ddlPageNumber.SelectedIndexChanged += ddlPageNumber_SelectedIndexChanged;

			//clear the page select field
			tbPageSelect.Text = string.Empty;

			//enable and disable the back and next buttons accordingly
			btnBack.Enabled = currentPageOneBased > 1;
			btnNext.Enabled = currentPageOneBased < tableView.PageCount;

			lblGridStatus.Text = _gridStatus; 
			base.OnPreRender(e);
		}

		private void ddlPageNumber_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Items are created from text alone, so SelectedValue is the one-based page number
			// shown.
			tableView.CurrentPageIndex = int.Parse(ddlPageNumber.SelectedValue) - 1;
			tableView.Rebind();
		}

		private void BtnPageGoClick(object sender, EventArgs e)
		{
			if (tbPageSelect.Text.Trim() != "")
			{
				int requestedPage;
				// Input that is not a number leaves the page unchanged.
				if (!int.TryParse(tbPageSelect.Text.Trim(), out requestedPage))
				{
					return;
				}
				//these 2 careful checks are really just a precaution
				if (requestedPage > tableView.PageCount)
				{
					requestedPage = tableView.PageCount;
				}
				else if (requestedPage < 1)
				{
					requestedPage = 1;
				}
				// The number is clamped first, so entering 50 with 30 pages gives index 29, and
				// entering 0 or a negative number gives index 0.
				tableView.CurrentPageIndex = requestedPage - 1;
				tbPageSelect.Text = string.Empty;
				tableView.Rebind();
			}
		}

		private void btnBackClick(object sender, EventArgs e)
		{
			// Staying at 0 keeps the index from going negative on the first page.
			tableView.CurrentPageIndex = (tableView.CurrentPageIndex == 0)
													? 0
													: tableView.CurrentPageIndex - 1;
			tableView.Rebind();
		}

		private void btnNextClick(object sender, EventArgs e)
		{
			tableView.CurrentPageIndex = (tableView.CurrentPageIndex == tableView.PageCount)
													? tableView.CurrentPageIndex
													: tableView.CurrentPageIndex + 1;
			tableView.Rebind();
		}
	}
}
