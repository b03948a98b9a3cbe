<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.UserControls.ScheduleViewerTVtable" %>
<telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
<telerik:RadAjaxLoadingPanel ID="RadAjaxLoadingPanel1" runat="server" />
<telerik:RadAjaxPanel ID="rapTVTable" runat="server" CssClass="tvTable">
    <telerik:RadGrid ID="timeValueGrid" runat="server" OnItemCommand="timeValueGrid_ItemCommand" OnItemDataBound="timeValueGrid_ItemDataBound"
        OnDataBound="timeValueGrid_DataBound">
        <MasterTableView>
            <Columns>
                <telerik:GridTemplateColumn UniqueName="Time">
                    <ItemTemplate><%# ((DateTime)Eval("Time")).ToString("h:mm tt") %></ItemTemplate>
                </telerik:GridTemplateColumn>
                <telerik:GridBoundColumn UniqueName="Value" DataField="Value" HeaderText="Value" />
                <telerik:GridTemplateColumn UniqueName="buttonTemplateColumn">
                    <HeaderTemplate>
                        <asp:LinkButton ID="btnAddTimeValue" runat="server" Text="Add" CommandName="Insert" CausesValidation="false" />
                        <asp:Label ID="lblFullSchedule" runat="server" Text="Full" Visible="false" />
                    </HeaderTemplate>
                    <ItemTemplate>
                        <asp:LinkButton ID="btnEditTimeValue" runat="server" Text="Edit" CommandName="Edit" CausesValidation="false" />
                        <asp:LinkButton ID="btnDeleteTimeValue" runat="server" Text="Delete" CommandName="Delete" CausesValidation="false" />
                    </ItemTemplate>
                </telerik:GridTemplateColumn>
            </Columns>
            <EditFormSettings UserControlName="~/UserControls/TimeValueEditControl.ascx" />
        </MasterTableView>
    </telerik:RadGrid>
</telerik:RadAjaxPanel>
