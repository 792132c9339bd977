// Stand-in for AjaxControlToolkit's CalendarExtender: it takes the markup's settings and shows no calendar;
// dates are typed into the text box as dd/MM/yyyy.
namespace AjaxControlToolkit
{
    public class CalendarExtender : System.Web.UI.Control
    {
        public string TargetControlID { get; set; }
        public string PopupButtonID { get; set; }
        public string Format { get; set; }
    }
}
