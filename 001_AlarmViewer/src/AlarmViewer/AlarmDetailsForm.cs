/*
 * Serves as a base window for one alarm's details, keeping its id, quick-view row, an alarm table,
 * a history binding source and a data access object for derived forms. Colors and the image list
 * are static and shared by every instance, and stay unset until SetUpColors and SetUpImages run.
 */
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using NortaZo.TC.DAL;
using Telerik.WinControls;
using NortaZo.TC.AlarmViewer.Properties;
using NortaZo.TC.Globals;

namespace NortaZo.TC.AlarmViewer
{
  /// <summary>
  /// This class shows alarm details.
  /// </summary>
  public class AlarmDetailsForm : RadForm
  {

    /// <summary>
    /// "G" is the general date/time pattern, short date plus long time in the current culture.
    /// </summary>
    protected static string timeStampFormat = "G";

    protected int _alarmId;
    protected AlarmViewerDataSet.AlarmQuickViewRow m_DetailsRow = null;
    protected AlarmViewerDataSet.AlarmQuickViewDataTable m_MyAlarms = null;

    static protected Color colorOffnormal;
    static protected Color colorOffnormalSelected;

    static protected Color colorNormal;
    static protected Color colorNormalSelected;

    static protected Color colorEvent;
    static protected Color colorEventSelected;

    static protected ImageList _imagesList = new ImageList();

    protected BindingSource m_BsHistory;
    protected IAlarmData m_Dal;

    #region constructor/destructor

    /// <summary>
    /// Being private, it makes derived forms use the constructor that takes an alarm id.
    /// </summary>
    private AlarmDetailsForm()
      : base()
    {
    }

    protected AlarmDetailsForm(int alarmId)
      : base()
    {
      _alarmId = alarmId;

    }
    #endregion

    #region Properties
    public AlarmViewerDataSet.AlarmQuickViewDataTable MyAlarms
    {
        get { return m_MyAlarms; }
        set { m_MyAlarms = value; }
    }
    #endregion

    /// <summary>
    /// Each state gets a light background and a darker selected shade, e.g. normal 230,255,230
    /// becomes 130,155,130, 100 less per channel.
    /// </summary>
    protected static void SetUpColors()
    {
      colorNormal = System.Drawing.Color.FromArgb(230, 255, 230);
      colorNormalSelected = System.Drawing.Color.FromArgb(130, 155, 130);

      colorOffnormal = System.Drawing.Color.FromArgb(255, 230, 230);
      colorOffnormalSelected = System.Drawing.Color.FromArgb(155, 130, 130);

      colorEvent = Color.White;
      colorEventSelected = System.Drawing.Color.FromArgb(155, 155, 155);

    }

    protected static void SetUpImages()
    {
      
      // The count check makes repeated calls add the images only once; the add order fixes their
      // indexes 0 to 4.
      if (_imagesList.Images.Count == 0)
      {
        _imagesList.Images.Add((System.Drawing.Image)Resources.Criticalgif);
        _imagesList.Images.Add((System.Drawing.Image)Resources.ack_no);
        _imagesList.Images.Add((System.Drawing.Image)Resources.Information2);
        _imagesList.Images.Add((System.Drawing.Image)Resources.OK2 );
        _imagesList.Images.Add((System.Drawing.Image)Resources.Critical2 );
      }

    }

  }
}
