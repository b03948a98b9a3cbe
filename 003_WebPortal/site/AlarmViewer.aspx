<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.AlarmViewer" ClientIDMode="AutoID" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        var timerTick = false;
        function rowAlarmId(cb) { return cb.closest('tr').cells[0].innerHTML; }
        // Alarm list: hdn holds the ids of the checked alarms; the header box checks all of them (allIds).
        function ChangeAllAlarmCheckBoxStates(header, grid, hdn, checked, allIds) {
            for (var i = 1; i < CheckBoxIDs.length; i++) $get(CheckBoxIDs[i]).checked = header.checked;
            hdn.value = header.checked ? allIds.value : '';
        }
        function ChangeHeaderState(cb, hdn, allIds) {
            var ids = hdn.value ? hdn.value.split(',') : [], i = ids.indexOf(rowAlarmId(cb));
            if (cb.checked && i < 0) ids.push(rowAlarmId(cb)); else if (!cb.checked && i >= 0) ids.splice(i, 1);
            hdn.value = ids.join(',');
            $get(CheckBoxIDs[0]).checked = ids.length == allIds.value.split(',').length;
        }
        // History: an alarm is archived with the older ones, so checking one checks those below it; hdn holds its id.
        function ChangeAllAlarmHistoryCheckBoxStates(header, grid, hdn, checked, newestId) {
            for (var i = 1; i < HistoryCheckBoxIDs.length; i++) $get(HistoryCheckBoxIDs[i]).checked = header.checked;
            hdn.value = header.checked ? newestId : '';
        }
        function HistoryCheckBoxClicked(cb, hdn, newestId) {
            var id = cb.checked ? parseInt(rowAlarmId(cb)) : -1;
            for (var i = 1; i < HistoryCheckBoxIDs.length; i++) { var box = $get(HistoryCheckBoxIDs[i]); box.checked = id > 0 && parseInt(rowAlarmId(box)) <= id; }
            hdn.value = id > 0 ? id : '';
            $get(HistoryCheckBoxIDs[0]).checked = id == newestId;
        }
    </script>
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server">
        <ProgressTemplate>Loading...</ProgressTemplate>
    </asp:UpdateProgress>
    <asp:UpdatePanel ID="UpdatePanel3" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Timer ID="Timer1" runat="server" Interval="30000" OnTick="Timer1_Tick" />
            <asp:LinkButton ID="LinkButton2" runat="server" Text="Alarm report" OnClick="btnViewAlarmReport_Click" />
            <asp:Label ID="Label3" runat="server" Text="Refresh" AssociatedControlID="ddlRefresh" />
            <asp:DropDownList ID="ddlRefresh" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlRefresh_SelectedIndexChanged">
                <asp:ListItem Value="0" Text="Off" />
                <asp:ListItem Value="5" Text="5 seconds" />
                <asp:ListItem Value="15" Text="15 seconds" />
                <asp:ListItem Value="30" Text="30 seconds" Selected="True" />
                <asp:ListItem Value="60" Text="1 minute" />
            </asp:DropDownList>
            <asp:Button ID="btnRefresh" runat="server" Text="Refresh" OnClick="btnRefresh_Click" />
            <asp:Label ID="lblError" runat="server" ForeColor="Red" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="udpAVDetail" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Panel ID="pDetails" runat="server" Visible="false">
                <asp:LinkButton ID="LinkButton1" runat="server" Text="Close" OnClick="btnCloseDetails_Click" />
                <asp:LinkButton ID="lbAlarmHistoryList" runat="server" Text="History" OnCommand="lbAlarmHistoryList_Command" />
                <div>Time: <asp:Label ID="lTimeStamp" runat="server" /></div>
                <div>Device: <asp:Label ID="lDeviceID" runat="server" /> <asp:Label ID="lDeviceName" runat="server" /></div>
                <div>Object: <asp:Label ID="lObjectID" runat="server" /> <asp:Label ID="lObjectName" runat="server" /></div>
                <div>To state: <asp:Label ID="lToState" runat="server" /></div>
                <div>From state: <asp:Label ID="lFromState" runat="server" /></div>
                <div>Message: <asp:Label ID="lAlarmMessage" runat="server" /></div>
                <div id="dNotificationClass" runat="server">Notification class: <asp:Label ID="lNotificationClass" runat="server" /></div>
                <div id="dNotifyType" runat="server">Notify type: <asp:Label ID="lNotifyType" runat="server" /></div>
                <div id="dProcessID" runat="server">Process ID: <asp:Label ID="lProcessID" runat="server" /></div>
                <div id="dAckRequired" runat="server">Acknowledgement required: <asp:Label ID="lAckRequired" runat="server" /></div>
                <div id="dPriority" runat="server">Priority: <asp:Label ID="lPriority" runat="server" /></div>
                <div id="dEventType" runat="server">Event type: <asp:Label ID="lEventType" runat="server" /></div>
                <asp:GridView ID="GridView3" runat="server" AutoGenerateColumns="false">
                    <Columns>
                        <asp:BoundField DataField="Name" HeaderText="Event parameter" />
                        <asp:BoundField DataField="Value" HeaderText="Value" />
                    </Columns>
                </asp:GridView>
            </asp:Panel>
            <asp:Label ID="lStatus" runat="server" Text="Select an alarm's time to see its details." />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:HiddenField ID="hdnHistorySelectedAlarmId" runat="server" />
            <asp:Panel ID="pHistory" runat="server" Visible="false">
                <asp:LinkButton ID="LinkButton3" runat="server" Text="Close history" OnClick="btnCloseHistory_Click" />
                <asp:Button ID="btnArchiveHist" runat="server" Text="Archive checked" OnClick="btnArchiveHist_Click" />
                <asp:GridView ID="GridView2" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="10" OnPageIndexChanging="GridView2_PageIndexChanging">
                    <Columns>
                        <asp:BoundField DataField="ID" HeaderText="ID" />
                        <asp:TemplateField>
                            <HeaderTemplate><asp:CheckBox ID="cbArchiveHistHeader" runat="server" /></HeaderTemplate>
                            <ItemTemplate><asp:CheckBox ID="cbArchiveHist" runat="server" /></ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Time">
                            <ItemTemplate>
                                <asp:LinkButton ID="lbHistoryDetail" runat="server" Text='<%# Eval("BACTimeStamp") %>' CommandArgument='<%# Eval("ID") %>' OnCommand="lbAlarmHistoryDetail_Command" />
                            </ItemTemplate>
                        </asp:TemplateField>
                        <asp:TemplateField HeaderText="Message">
                            <ItemTemplate><%# FixStringForHTML(Eval("Message").ToString()) %></ItemTemplate>
                        </asp:TemplateField>
                    </Columns>
                </asp:GridView>
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:Button ID="btnArchiveQuick" runat="server" Text="Archive checked" OnClick="btnArchiveQuick_Click" />
    <asp:UpdatePanel ID="upMainAlarmView" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:HiddenField ID="hdnSelectedAlarmViewerIds" runat="server" />
            <asp:HiddenField ID="hdnAllAlarmViewerIds" runat="server" />
            <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="false" AllowPaging="true" PageSize="20"
                OnRowDataBound="GridView1_RowDataBound" OnPageIndexChanging="GridView1_PageIndexChanging">
                <Columns>
                    <asp:BoundField DataField="ID" HeaderText="ID" />
                    <asp:BoundField DataField="ToState" HeaderText="State" />
                    <asp:BoundField DataField="AckRequired" HeaderText="Ack" />
                    <asp:TemplateField>
                        <HeaderTemplate><asp:CheckBox ID="cbArchiveQuickHeader" runat="server" /></HeaderTemplate>
                        <ItemTemplate><asp:CheckBox ID="cbArchiveQuick" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Ack">
                        <ItemTemplate>
                            <asp:ImageButton ID="ibAck" runat="server" ImageUrl='<%# ackImageCreate(Eval("ID").ToString()) %>' ToolTip='<%# ackTTipCreate(Eval("ID").ToString()) %>'
                                Enabled='<%# ackEnable(Eval("ID").ToString()) %>' CommandArgument='<%# Eval("ID") %>' OnCommand="AckDismiss_Command" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Time">
                        <ItemTemplate>
                            <asp:LinkButton ID="lbAlarmDetail" runat="server" Text='<%# Eval("BACTimeStamp") %>' CommandArgument='<%# Eval("ID") %>' OnCommand="lbAlarmDetail_Command" />
                        </ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="DeviceName" HeaderText="Device" />
                    <asp:BoundField DataField="ObjectName" HeaderText="Object" />
                    <asp:TemplateField HeaderText="Message">
                        <ItemTemplate><%# FixStringForHTML(Eval("Message").ToString()) %></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
