<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.AuditLogViewer" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <script type="text/javascript">
        var timerTick = false;
        // A change of the search selection posts back once (btnSelectionChanged) with the control to focus afterwards.
        function ALSChanged(e) { RemoveALSEventListeners(); __doPostBack('<%= btnSelectionChanged.ClientID %>', "'" + e.target.id + "'"); }
        function ALSInputs() { var p = $get('<%= pSearch.ClientID %>'); return p ? p.getElementsByTagName('input') : []; }
        function AddALSEventListeners() { var i = ALSInputs(); for (var n = 0; n < i.length; n++) if (i[n].type == 'text') i[n].addEventListener('change', ALSChanged); }
        function RemoveALSEventListeners() { var i = ALSInputs(); for (var n = 0; n < i.length; n++) i[n].removeEventListener('change', ALSChanged); }
        function FocusControl(id) { var c = $get(id); if (c) c.focus(); }
        // Export and download bypass the partial postbacks.
        function doExportPostBack(argument) { __doPostBack('<%= btnPostbackDownload.UniqueID %>', argument); }
    </script>
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <asp:HiddenField ID="hdnColumnWidth" runat="server" />
    <asp:HiddenField ID="hdnManualChange" runat="server" Value="false" />
    <asp:HiddenField ID="hdnRefreshPaused" runat="server" Value="false" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server">
        <ProgressTemplate>Loading...</ProgressTemplate>
    </asp:UpdateProgress>
    <asp:UpdatePanel ID="UpdatePanel3" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Timer ID="Timer1" runat="server" Enabled="false" OnTick="Timer1_Tick" />
            <telerik:RadButton ID="btnMenuSearch" runat="server" Text="Search" OnClick="btnMenuSearch_Click" />
            <telerik:RadButton ID="btnMenuPurge" runat="server" Text="Purge" OnClick="btnMenuPurge_Click" />
            <telerik:RadButton ID="btnMenuExport" runat="server" Text="Export" OnClick="btnMenuExport_Click" />
            <telerik:RadLabel ID="Label3" runat="server" Text="Refresh" />
            <telerik:RadComboBox ID="comboAuditRefresh" runat="server" AutoPostBack="true" OnSelectedIndexChanged="comboAuditRefresh_SelectedIndexChanged">
                <asp:ListItem Text="Off" Value="0" />
                <asp:ListItem Text="10 seconds" Value="10" />
                <asp:ListItem Text="30 seconds" Value="30" />
                <asp:ListItem Text="1 minute" Value="60" />
                <asp:ListItem Text="5 minutes" Value="300" />
            </telerik:RadComboBox>
            <telerik:RadButton ID="radbtnRefresh" runat="server" Text="Refresh" OnClick="radbtnRefresh_Click" />
            <telerik:RadLabel ID="lblError" runat="server" CssClass="ErrorMsg" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel4" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:Timer ID="purgeTimer" runat="server" Enabled="false" OnTick="purgeTimer_Tick" />
            <asp:Timer ID="exportTimer" runat="server" Enabled="false" OnTick="exportTimer_Tick" />
            <asp:HiddenField ID="searchModified" runat="server" Value="false" />
            <asp:Panel ID="pSearch" runat="server" Visible="false">
                <a href="AuditLogViewer.aspx?SearchClose=0">Close</a>
                <asp:CustomValidator ID="cvALSearch" runat="server" OnServerValidate="cvALSearch_ServerValidate" Display="Dynamic" CssClass="ErrorMsg" />
                <telerik:RadCheckBox ID="cbxLogTimeSearch" runat="server" Text="Log time" AutoPostBack="true" OnCheckedChanged="cbxLogTimeSearch_CheckChanged" />
                <div id="ALSLogTimeDiv" runat="server" style="display: none">
                    From <telerik:RadDateTimePicker ID="ALSStartDateCalendar" runat="server" />
                    <asp:HiddenField ID="HfSStartDate" runat="server" />
                    to <telerik:RadDateTimePicker ID="ALSEndDateCalendar" runat="server" />
                    <asp:HiddenField ID="HfSEndDate" runat="server" />
                </div>
                <telerik:RadCheckBox ID="cbxUserNameSearch" runat="server" Text="User name" AutoPostBack="true" OnCheckedChanged="cbxUserNameSearch_CheckChanged" />
                <div id="ALSUserNameDiv" runat="server" style="display: none">
                    <telerik:RadComboBox ID="comboUserSearch" runat="server" />
                </div>
                <telerik:RadCheckBox ID="cbxServiceTypeSearch" runat="server" Text="Service type" AutoPostBack="true" OnCheckedChanged="cbxServiceTypeSearch_CheckChanged" />
                <div id="ALSServiceTypeDiv" runat="server" style="display: none">
                    <telerik:RadComboBox ID="comboServiceTypeSearch" runat="server" />
                </div>
                <telerik:RadCheckBox ID="cbxDeviceObjSearch" runat="server" Text="Device / object" AutoPostBack="true" OnCheckedChanged="cbxDeviceObjSearch_CheckChanged" />
                <div id="ALSDeviceDiv" runat="server" style="display: none">
                    Device <telerik:RadTextBox ID="tbDeviceSearch" runat="server" />
                    Object <telerik:RadTextBox ID="tbObjectSearch" runat="server" />
                </div>
                <telerik:RadCheckBox ID="cbxPhraseSearch" runat="server" Text="Phrase" AutoPostBack="true" OnCheckedChanged="cbxPhraseSearch_CheckChanged" />
                <div id="ALSPhraseDiv" runat="server" style="display: none">
                    <telerik:RadTextBox ID="tFreePhrase" runat="server" />
                </div>
                <telerik:RadButton ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
                <telerik:RadButton ID="btnSelectionChanged" runat="server" Style="display: none" CausesValidation="false" />
            </asp:Panel>
            <asp:Panel ID="pPurge" runat="server" Visible="false">
                <a id="hrefPurgeClose" runat="server" href="AuditLogViewer.aspx?PurgeClose=0">Close</a>
                <div id="purgeTestText" runat="server"></div>
                <asp:CustomValidator ID="cvALPurge" runat="server" Display="Dynamic" CssClass="ErrorMsg" />
                Last purge: <span id="lastPurgeStatus" runat="server"></span>
                Purge entries older than <telerik:RadDateTimePicker ID="ALPurgeDateCalendar" runat="server" />
                <asp:HiddenField ID="HfPDate" runat="server" />
                <telerik:RadButton ID="btnPurge" runat="server" Text="Purge" OnClick="btnPurge_Click" />
                <div id="progressDiv" runat="server" style="display: none">
                    Step <telerik:RadLabel ID="lblCurrentStep" runat="server" /> of <telerik:RadLabel ID="lblTotalSteps" runat="server" />
                    <div id="purgeProgressBar" runat="server"></div>
                </div>
            </asp:Panel>
            <asp:Panel ID="pExport" runat="server" Visible="false">
                <a id="hrefExportClose" runat="server" href="AuditLogViewer.aspx?ExportClose=0">Close</a>
                <span id="Span1" runat="server"></span>
                <div id="exportText" runat="server"></div>
                <telerik:RadButton ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
                <telerik:RadButton ID="btnPostbackDownload" runat="server" Style="display: none" CausesValidation="false" />
                <div id="exportProgressDiv" runat="server" style="display: none">
                    Step <telerik:RadLabel ID="lblCurrentExportStep" runat="server" /> of <telerik:RadLabel ID="lblTotalExportSteps" runat="server" />
                    <div id="exportProgressBar" runat="server"></div>
                </div>
            </asp:Panel>
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="btnPostbackDownload" />
        </Triggers>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel2" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadCheckBox ID="cbxRecentFirst" runat="server" Text="Most recent first" Checked="true" AutoPostBack="true" OnCheckedChanged="cbxRecentFirst_CheckedChanged" />
            <telerik:RadCheckBox ID="cbxExpandAll" runat="server" Text="Expand all" AutoPostBack="true" OnCheckedChanged="cbxExpandAll_CheckedChanged" />
            <telerik:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
                <telerik:RadGrid ID="RadGrid1" runat="server" AllowPaging="true" AllowCustomPaging="true" PageSize="20"
                    OnNeedDataSource="RadGrid1_NeedDataSource" OnDetailTableDataBind="RadGrid1_DetailTableDataBind" OnItemCommand="RadGrid1_ItemCommand"
                    OnPageIndexChanged="RadGrid1_PageIndexChanged" OnItemEvent="RadGrid1_ItemEvent" OnPreRender="RadGrid1_PreRender">
                    <MasterTableView DataKeyNames="Id">
                        <Columns>
                            <telerik:GridBoundColumn DataField="Id" HeaderText="ID" />
                            <telerik:GridBoundColumn DataField="TimeStampString" HeaderText="Timestamp" />
                            <telerik:GridBoundColumn DataField="ActionString" HeaderText="Message" />
                            <telerik:GridBoundColumn DataField="UserName" HeaderText="User Name" />
                            <telerik:GridBoundColumn DataField="ServiceType" HeaderText="Component" />
                            <telerik:GridBoundColumn DataField="Service" HeaderText="Service Name (ID)" />
                            <telerik:GridBoundColumn DataField="DeviceName" HeaderText="Device" />
                            <telerik:GridBoundColumn DataField="ObjectName" HeaderText="Object" />
                        </Columns>
                        <DetailTables>
                            <telerik:GridTableView>
                                <Columns>
                                    <telerik:GridBoundColumn DataField="ActionString" HeaderText="Detail" />
                                    <telerik:GridBoundColumn DataField="DeviceName" HeaderText="Device" />
                                    <telerik:GridBoundColumn DataField="ObjectName" HeaderText="Object" />
                                </Columns>
                            </telerik:GridTableView>
                        </DetailTables>
                    </MasterTableView>
                </telerik:RadGrid>
            </telerik:RadAjaxPanel>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
