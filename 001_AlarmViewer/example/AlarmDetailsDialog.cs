/*
 * Shows one alarm row in a small dialog. It derives the row's acknowledgement state and picks the
 * background colour and a state icon from whether the alarm is an event, back to normal or
 * off-normal. It adds a second icon while acknowledgement is outstanding and lists the alarm's
 * details in one label; the base form gets the alarm's ID.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using NortaZo.TC.AlarmViewer;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;

/// <summary>
/// A small details dialog for one alarm: the alarm form's colour for its state (event, normal, off-normal) and its image.
/// </summary>
public class AlarmDetailsDialog : AlarmDetailsForm
{
    public AlarmDetailsDialog(AlarmViewerDataSet.AlarmQuickViewRow alarm)
        : base(alarm.ID)
    {
        // These run before the colours and _imagesList are read below.
        SetUpColors();
        SetUpImages();
        m_DetailsRow = alarm;
        TordavexAckState ackState = TordavexAckStateClass.GetAckState(alarm.AckRequired, alarm.AckError, alarm.AckTimeDevice, alarm.AckTimeUser, alarm.AckSentTime);
        bool isEvent = alarm.NotificationType == 1;
        bool waiting = ackState == TordavexAckState.NeedAck || ackState == TordavexAckState.AckError;
        // Icon index: an event gets 2, back to normal (ToState 0) gets 3, off-normal and waiting
        // (NeedAck or AckError) gets 0, otherwise 4; for example NotificationType 0, ToState 2 and
        // NeedAck give 0.
        int image = isEvent ? 2 : alarm.ToState == 0 ? 3 : waiting ? 0 : 4;

        Text = "Alarm " + alarm.ID;
        ClientSize = new Size(460, 170);
        BackColor = isEvent ? colorEvent : alarm.ToState == 0 ? colorNormal : colorOffnormal;
        Controls.Add(new PictureBox { Image = _imagesList.Images[image], Location = new Point(12, 12), Size = new Size(16, 16) });
        if (waiting)
        {
            Controls.Add(new PictureBox { Image = _imagesList.Images[1], Location = new Point(12, 34), Size = new Size(16, 16) });
        }
        // The last part takes the first DescriptionAttribute of the enum member named by ackState,
        // so every member it can be needs one.
        Controls.Add(new Label
        {
            Location = new Point(40, 12),
            Size = new Size(410, 110),
            Text = alarm.BACTimeStamp + "\n" + alarm.DeviceNameAndMnemonic + "\n" + alarm.ObjectNameAndMnemonic + "\n" + alarm.Message
                   + "\n" + (isEvent ? "Event" : alarm.ToState == 0 ? "Normal" : "Off-normal") + ", "
                   + ((DescriptionAttribute)typeof(TordavexAckState).GetField(ackState.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description
        });
        Button close = new Button { Text = "Close", Location = new Point(370, 132), DialogResult = DialogResult.OK };
        Controls.Add(close);
        AcceptButton = close;
    }
}
