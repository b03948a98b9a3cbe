<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.AllPointReportConfig" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <h2>All Point Snapshots</h2>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:Timer ID="refreshTool" runat="server" Interval="5000" Enabled="false" />
            <asp:Panel ID="pError" runat="server" Visible="false">
                <asp:Label ID="lErrorMsg" runat="server" ForeColor="Red" />
                <asp:Button ID="bRefresh" runat="server" Text="Refresh" OnClick="bRefresh_Click" />
            </asp:Panel>
            <asp:Panel ID="pMain" runat="server">
                <asp:Repeater ID="rServices" runat="server" OnItemCommand="rServices_ItemCommand">
                    <ItemTemplate>
                        <div class="service">
                            <h3><%# Eval("Name") %> (<%# serviceType((int)Eval("ProtocolType")) %>)</h3>
                            <div class="status"><%# displayStatusInfo((int)Eval("ServiceID"), (NortaZo.TC.Globals.AllPointReportState)Eval("State"), (string)Eval("Error"), (string)Eval("Percent"), Convert.ToString(Eval("ReportDate"))) %></div>
                            <div class="schedule"><%# displayScheduleInfo((int)Eval("ServiceID")) %></div>
                            <a href="AllPointReportConfig.aspx?man=<%# Eval("ServiceID") %>">Take a snapshot now</a>
                            <a href="AllPointReportConfig.aspx?sch=<%# Eval("ServiceID") %>">Schedule snapshots</a>
                        </div>
                    </ItemTemplate>
                </asp:Repeater>
            </asp:Panel>
            <asp:Panel ID="pSchedule" runat="server" Visible="false">
                <asp:RadioButton ID="rbSchedMonthly" runat="server" GroupName="Schedule" Text="Monthly" AutoPostBack="true" OnCheckedChanged="rbSchedWeekly_CheckedChanged" />
                <asp:Label ID="Label3" runat="server" Text="on day" AssociatedControlID="ddlMonth" />
                <asp:DropDownList ID="ddlMonth" runat="server" />
                <br />
                <asp:RadioButton ID="rbSchedWeekly" runat="server" GroupName="Schedule" Text="Weekly" Checked="true" AutoPostBack="true" OnCheckedChanged="rbSchedWeekly_CheckedChanged" />
                <asp:Label ID="Label4" runat="server" Text="on" AssociatedControlID="ddlWeek" />
                <asp:DropDownList ID="ddlWeek" runat="server">
                <asp:ListItem Value="0">Sunday</asp:ListItem>
                <asp:ListItem Value="1">Monday</asp:ListItem>
                <asp:ListItem Value="2">Tuesday</asp:ListItem>
                <asp:ListItem Value="3">Wednesday</asp:ListItem>
                <asp:ListItem Value="4">Thursday</asp:ListItem>
                <asp:ListItem Value="5">Friday</asp:ListItem>
                <asp:ListItem Value="6">Saturday</asp:ListItem>
                </asp:DropDownList>
                <br />
                <asp:RadioButton ID="rbNoSched" runat="server" GroupName="Schedule" Text="No schedule" AutoPostBack="true" OnCheckedChanged="rbSchedWeekly_CheckedChanged" />
                <br />
                <asp:Label ID="Label5" runat="server" Text="at" AssociatedControlID="ddlHour" />
                <asp:DropDownList ID="ddlHour" runat="server">
                <asp:ListItem>1</asp:ListItem>
                <asp:ListItem>2</asp:ListItem>
                <asp:ListItem>3</asp:ListItem>
                <asp:ListItem>4</asp:ListItem>
                <asp:ListItem>5</asp:ListItem>
                <asp:ListItem>6</asp:ListItem>
                <asp:ListItem>7</asp:ListItem>
                <asp:ListItem>8</asp:ListItem>
                <asp:ListItem>9</asp:ListItem>
                <asp:ListItem>10</asp:ListItem>
                <asp:ListItem>11</asp:ListItem>
                <asp:ListItem>12</asp:ListItem>
                </asp:DropDownList>
                <asp:DropDownList ID="ddlMinute" runat="server" />
                <asp:DropDownList ID="ddlAMPM" runat="server">
                    <asp:ListItem>AM</asp:ListItem>
                    <asp:ListItem>PM</asp:ListItem>
                </asp:DropDownList>
                <br />
                <asp:Button ID="bScheduleSubmit" runat="server" Text="Submit" OnClick="bScheduleSubmit_Click" />
                <asp:Button ID="bScheduleCancel" runat="server" Text="Cancel" OnClick="bScheduleCancel_Click" />
            </asp:Panel>
            <asp:Panel ID="pCancel" runat="server" Visible="false">
                Cancel the snapshot being taken? The last complete snapshot stays.
                <asp:Button ID="bCancelContinue" runat="server" Text="Continue" OnClick="bCancelContinue_Click" />
                <asp:Button ID="bCancelCancel" runat="server" Text="Cancel" OnClick="bCancelCancel_Click" />
            </asp:Panel>
            <asp:Panel ID="pManual" runat="server" Visible="false">
                Take a snapshot of all points of the service now?
                <asp:Button ID="bManualContinue" runat="server" Text="Continue" OnClick="bManualContinue_Click" />
                <asp:Button ID="bManualCancel" runat="server" Text="Cancel" OnClick="bManualCancel_Click" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
