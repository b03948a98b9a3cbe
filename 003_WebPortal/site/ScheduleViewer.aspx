<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.ScheduleViewer" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hdnScheduleId" runat="server" />
    <telerik:RadSplitter ID="schViewerSplitter" runat="server">
        <telerik:RadPane ID="schViewerLeftPane" runat="server">
            <telerik:RadTreeView ID="schViewerTreeView" runat="server" OnNodeClick="schViewerTreeView_NodeClick" />
        </telerik:RadPane>
        <telerik:RadPane ID="schViewerRightPane" runat="server">
            <div id="schViewerDetail" runat="server">
                <h2><telerik:RadLabel ID="lsName" runat="server" /></h2>
                <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
            </div>
        </telerik:RadPane>
    </telerik:RadSplitter>
    <telerik:RadToolTip ID="scheduleViewerToolTip" runat="server" />
</asp:Content>
