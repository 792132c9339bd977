/*
 * Loads one redeem-point setting, chosen by the KeyID query-string value, into an edit form and
 * writes changes back to the redeempointsetting table through CDBUtil over a MySQL connection. The
 * connection is opened in Page_Load and closed in OnUnload. On first load the page fills the
 * redeem-type dropdown, reads the setting, keeps its type and id in Session and ViewState, and
 * binds either the product grid or the coupon grid by type. The update and delete handlers build
 * SQL text, run it, and place JavaScript alerts and grid-display calls in script and scriptRadio.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Collections.Generic;
using MySql.Data;
using MySql.Data.MySqlClient;
using POSMySQL;
using POSMySQL.POSControl;

public class RedeemEditPromo : System.Web.UI.Page
{
    protected Label Label1;
    protected TextBox txtName;
    protected TextBox txtPoint;
    protected TextBox TxtStartDate;
    protected ImageButton ImgBtnStart;
    protected AjaxControlToolkit.CalendarExtender CalendarStart;
    protected UpdatePanel UpdatePanel6;
    protected TextBox txtEndDate;
    protected ImageButton ImgBtnEnd;
    protected AjaxControlToolkit.CalendarExtender CalendarEnd;
    protected UpdatePanel UpdatePanel7;
    protected DropDownList DdlRedeemType;
    protected UpdatePanel UpdatePanel3;
    protected TextBox txtNote;
    protected Button bntUpdate;
    protected Button bntDeleteProduct;
    protected LinkButton LinkButtonSelectPro;
    protected LinkButton LinkButtonClearPro;
    protected UpdatePanel UpdatePanel4;
    protected GridView GvProduct;
    protected UpdatePanel UpdatePanel2;
    protected GridView GvCoupon;
    protected UpdatePanel UpdatePanel1;

    /// <summary>
    /// Replaced with a fresh connection by Page_Load on every request, so the click handlers that
    /// run later in the same request share it.
    /// </summary>
    MySqlConnection objConn = new MySqlConnection();
    CDBUtil objDB = new CDBUtil();
    /// <summary>
    /// JavaScript built during a request, holding alert and redirect statements; it is reset to
    /// empty on each new request.
    /// </summary>
    public string script ="";
    /// <summary>
    /// JavaScript that sets the ckRdoActive radio state and calls ShowProduct or ShowCoupon.
    /// </summary>
    public string scriptRadio ="";
    /// <summary>
    /// Assigned only on first load; handlers on postback read the query string or ViewState
    /// instead.
    /// </summary>
    public string keyID;
    public DataTable dtData;
    
    protected void Page_Load(object sender, EventArgs e)
    {
        // Opened before the IsPostBack check so that click handlers, which run after Page_Load,
        // also have a live connection.
        objConn = objDB.EstablishConnection();
        Session.Remove("sql");
        if (!IsPostBack)
        {
            // Without a non-empty KeyID the form is left blank and no Session or ViewState values
            // are set.
            if (Request.QueryString["KeyID"] != null && Request.QueryString["KeyID"] != "")
            {

                keyID = Request.QueryString["KeyID"];

                // The dropdown must be bound before setRedeemToForm, which sets its SelectedIndex.
                getDdlRedeemType();
                dtData= getDetailRedeem(keyID);
               
                if (dtData.Rows.Count > 0)
                {
                    // The ViewState copies survive postbacks of this page and are what both click
                    // handlers read; setRedeemToForm reads the Session RedeemID.
                    Session["typeRedeem"] = dtData.Rows[0]["RedeemTypeID"].ToString();
                    Session["RedeemID"] = dtData.Rows[0]["RedeemID"].ToString();
                    ViewState["typeRedeem"] = Session["typeRedeem"];
                    ViewState["RedeemID"] = Session["RedeemID"];
                    setRedeemToForm(dtData);
                }


            }
        }
    }


    private void getDdlRedeemType()
    {
        // The placeholder item with value -1 is inserted at index 0 after binding, so every bound
        // type moves down one position.
        DdlRedeemType.DataSource = objDB.List("select RedeemTypeID,Description from redeempointtype", objConn);
        DdlRedeemType.DataTextField = "Description";
        DdlRedeemType.DataValueField = "RedeemTypeID";
        DdlRedeemType.DataBind();
        DdlRedeemType.Items.Insert(0, "-- กรุณาเลือกประเภท Reedeem --");
        DdlRedeemType.Items[0].Value = "-1";
    }


    private DataTable getDetailRedeem(string KeyID)
    {
        // CouponVoucherTypeID is joined both to voucher ids and to product ids.
        // ProductCoupinVoucher shows the id and product name for type 1, the id and voucher name
        // or fallback text for type 2, and NULL for any other type. For example, id 5 with voucher
        // name Gift under type 2 gives "5 - Gift". VoucherTypeID becomes 0 when no voucher
        // matches.
        string sqlCmd = "select RedeemID ,t1.RedeemTypeID ,t1.Description ,RedeemName ,RedeemFromDate  \r\n";
                sqlCmd +=" ,RedeemToDate ,RedeemPoint ,CouponVoucherTypeID ,VoucherTypeName ,ifnull(t3.VoucherTypeID,0) VoucherTypeID ,ProductID  \r\n";
                sqlCmd +=" ,concat(concat(cast( CouponVoucherTypeID as char),' - '),ifnull(VoucherTypeName,'ไม่ได้กำหนด')) CouVouc  \r\n";
                sqlCmd +=" ,case t1.RedeemTypeID  \r\n";
                sqlCmd +=" when 1 then concat(concat(cast( CouponVoucherTypeID as char),' - '),ProductName)  \r\n";
                sqlCmd +=" when 2 then concat(concat(cast( CouponVoucherTypeID as char),' - '),ifnull(VoucherTypeName,'ไม่ได้กำหนด'))  \r\n";
                sqlCmd +=" end ProductCoupinVoucher  \r\n";
                sqlCmd +=" ,t1.Activated ,t1.InputBy ,t1.UpdateBy ,t1.InsertDate ,t1.UpdateDate  \r\n";
                sqlCmd +=" from redeempointsetting t1  \r\n";
                sqlCmd +=" inner join redeempointtype t2 on t1.RedeemTypeID = t2.RedeemTypeID  \r\n";
                sqlCmd +=" left join voucherdetail t3 on t1.CouponVoucherTypeID = t3.VoucherTypeID  \r\n";
                sqlCmd +="  left join products t4 on t1.CouponVoucherTypeID = t4.ProductID  \r\n";
                // Only rows not marked deleted are returned; the key is escaped and quoted.
                sqlCmd +=" where t1.Deleted = 0 and RedeemID = '" + MySqlHelper.EscapeString(KeyID) + "'";

        return objDB.List(sqlCmd, objConn);
    
    }


    private void setRedeemToForm(DataTable dtData)
    {
        txtName.Text = dtData.Rows[0]["RedeemName"].ToString();
        // Shows the point value with thousands grouping and two decimals, so 1500 becomes
        // "1,500.00".
        txtPoint.Text = string.Format("{0:#,##0.00}", dtData.Rows[0]["RedeemPoint"]);
        // Dates are shown as dd/MM/yyyy, the same pattern that ckDataForm and bntUpdate_Click
        // parse back with ParseExact.
        TxtStartDate.Text = Convert.ToDateTime(dtData.Rows[0]["RedeemFromDate"]).ToString("dd/MM/yyyy");
        // A NULL end date gives an empty string, which leaves the end-date box blank.
        if (dtData.Rows[0]["RedeemToDate"].ToString() != "")
        {
            txtEndDate.Text = Convert.ToDateTime(dtData.Rows[0]["RedeemToDate"]).ToString("dd/MM/yyyy");
        }

        if (dtData.Rows[0]["Description"].ToString() != null)
        {
            txtNote.Text = dtData.Rows[0]["Description"].ToString();
        }
        else
        {
            txtNote.Text = "";
        }
        // Selects by list position, with the placeholder at position 0.
        DdlRedeemType.SelectedIndex = Convert.ToInt32(dtData.Rows[0]["RedeemTypeID"]);

        // Activated "1" checks the first ckRdoActive radio and any other value checks the second;
        // bntUpdate_Click maps a posted "Y" back to 1.
        if (dtData.Rows[0]["Activated"].ToString() == "1")
        {
            scriptRadio = "document.getElementsByName(\"ckRdoActive\")[0].checked = \"true\"; ";
        }
        else
        {
            scriptRadio = "document.getElementsByName(\"ckRdoActive\")[1].checked = \"true\"; ";
        }

        // Type 1 binds the product grid, and every other type binds the coupon grid.
        if (dtData.Rows[0]["RedeemTypeID"].ToString() == "1")//type =Product
        {
            getGvProduct(Session["RedeemID"].ToString());
            scriptRadio +="ShowProduct();";
        }
        else
        {
            getGvCoupon(Session["RedeemID"].ToString());
            scriptRadio +="ShowCoupon();";
        }
    
    }


    //ปลดผลิตภัณฑ์ที่ไม่ต้องการออก
    private ArrayList checkedProductIDs(GridView Gv)
    {
        // Collects the text of the second cell of each row whose ckID box is checked. The list is
        // empty when nothing is checked.
        ArrayList arrProductID = new ArrayList();
        foreach (GridViewRow gvr in Gv.Rows)
        {
            if (((CheckBox)gvr.FindControl("ckID")).Checked == true)
            {
                arrProductID.Add(gvr.Cells[1].Text);
            }
        }
        return arrProductID;
    }


    /// <summary>
    /// A nonzero count gives the success alert and zero gives the failure alert; the text is stored
    /// in script as well as returned.
    /// </summary>
    public string alertText(int ck)
    {
        if (ck != 0)
        {
            script = "alert('ลบ รายการเรียบร้อย');";
        }
        else
        {
            script = "alert('ไม่สามารถลบ รายการได้');";
        }
        return script;
    }


    private void getGvProduct(string keyID)
    {

        // Lists the products attached to the redeem. Department and group use left joins, so
        // products without them still appear. Rows are ordered by group, department, then product
        // name.
        string sqlCmd = "select RedeemID ,ProductName ,ProductCode,t1.ProductID,t4.ProductGroupName,t3.ProductDeptName \r\n";
        sqlCmd += "  from redeempointproduct t1  \r\n";
        sqlCmd += "inner join products t2 on t1.ProductID = t2.ProductID   \r\n";
        sqlCmd += "left join productdept t3 on t2.productDeptid = t3.productDeptid   \r\n";
        sqlCmd += "left join productgroup t4 on t3.productgroupid = t4.productgroupid   \r\n";

        sqlCmd += "where RedeemID =" + keyID ;
        sqlCmd += " \r\n order by t4.ProductGroupName,t3.ProductDeptName,ProductName ";

        DataTable dt = objDB.List(sqlCmd, objConn);
        GvProduct.DataSource = dt;
        GvProduct.DataBind();
        
    }

    private void getGvCoupon(string keyID)
    {

        string sqlCmd = "select RedeemID, VoucherTypeID,VoucherTypeName,VoucherHeader,SoldVoucher  \r\n";
                // The expiry date is formatted month-day-year, or replaced by fallback text when
                // it is NULL.
                sqlCmd +=",ifnull(date_format( ExpireDate,'%m-%d-%Y') ,'ไม่มีกำหนด')ExpireDate    \r\n";
                sqlCmd +=",concat(concat(cast( VoucherTypeID as char),' - '),VoucherTypeName) VoucherName  \r\n";
                sqlCmd +="from voucherdetail t1  \r\n";
                sqlCmd +="inner join redeempointsetting t2 on t1.VoucherTypeID = t2.CouponVoucherTypeID  \r\n";
                // Keeps only active, non-deleted vouchers and settings that have not expired. A
                // NULL ExpireDate passes because ifnull substitutes now().
                sqlCmd +="where t1.Deleted = 0 and t2.Deleted = 0 and t1.Activated = 1 and t2.Activated=1 and ifnull(ExpireDate,now()) >= now()  \r\n";
                sqlCmd +="and RedeemID='" + keyID + "'";


        DataTable dt = objDB.List(sqlCmd, objConn);
        // Stores the first row's voucher type in Session; when there are no rows, any earlier
        // value stays.
        if (dt.Rows.Count > 0)
        {
            Session["CouponID"] = dt.Rows[0]["VoucherTypeID"].ToString();
        }

        GvCoupon.DataSource = dt;
        GvCoupon.DataBind();
        
    }



    protected void bntDeleteProduct_Click(object sender, EventArgs e)
    {
        ArrayList productIDs = checkedProductIDs(GvProduct);       
        string sqlCmd = "";
        if (productIDs.Count > 0)
        {
            // All checked ids go into one IN list. For example, KeyID 7 with ids 10 and 12 gives
            // "Delete from redeempointproduct where RedeemID ='7' and ProductID in ('10','12')".
            for (int i = 0; i < productIDs.Count; i++)
            {
                if (sqlCmd == "")
                {
                    sqlCmd = sqlCmd + " Delete from redeempointproduct where RedeemID ='" + MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "' and ProductID in ('" + productIDs[i] + "'";
                }
                else
                {
                    sqlCmd = sqlCmd + ",'" + productIDs[i] + "'";
                }


            }
            // The closing parenthesis is added once, after the loop.
            sqlCmd += ")";

            // Touches updateBy and UpdateDate on the parent setting so that row records the
            // product change.
            string sqlCmdRedeem = "update redeempointsetting set ";
            sqlCmdRedeem = sqlCmdRedeem + " updateBy = " + Session["StaffID"];
            sqlCmdRedeem += " \r\n,UpdateDate = now()";
            sqlCmdRedeem += " \r\n where RedeemID = '" + MySqlHelper.EscapeString(Request.QueryString["KeyID"].ToString()) + "'";

            try
            {

                // The delete runs before the update. If the update throws, the deletions have
                // already run, and the catch replaces the alert with the error text.
                objDB.sqlExecute(sqlCmd, objConn);
                objDB.sqlExecute(sqlCmdRedeem, objConn);
                script = "alert('ลบ รายการเรียบร้อย');";

                // Rebinds the grid for the type stored in ViewState, so removed rows disappear and
                // the same section is shown again.
                if (ViewState["typeRedeem"].ToString().Equals("1"))
                {
                    getGvProduct(ViewState["RedeemID"].ToString());
                    scriptRadio +="ShowProduct();";
                }
                else
                {
                    getGvCoupon(ViewState["RedeemID"].ToString());
                    scriptRadio +="ShowCoupon();";
                }
                
            }
            catch (Exception ex)
            {
                // Single quotes are stripped from the error message so it stays inside the
                // JavaScript string literal.
                script = "alert('ไม่สามารถทำการบันทึกได้" + ex.Message.Replace("\'", "") + "');";
            }

        
        }
        else
        {
            // When nothing is checked, no SQL runs and only a prompt alert is set.
            script = "alert('กรุณาเลือกรายการที่ต้องการ');";
        }



    }



    //update
    protected void bntUpdate_Click(object sender, EventArgs e)
    {
        // When ckDataForm fails, its alert is already in script and nothing is written.
        if (ckDataForm())
        {
            string sqlCmd = "update redeempointsetting set ";
            // The type comes from ViewState, not from DdlRedeemType, so the type loaded on first
            // display is written back.
            sqlCmd = sqlCmd + "RedeemTypeID = '" + ViewState["typeRedeem"].ToString() + "'\r\n";
            sqlCmd = sqlCmd + ",RedeemName = '" + MySqlHelper.EscapeString(txtName.Text) + "'\r\n";
            // Converts the day/month/year text into year-month-day inside a { d '...' } date
            // literal.
            sqlCmd = sqlCmd + ",RedeemFromDate = { d '" + DateTime.ParseExact(TxtStartDate.Text, "dd/MM/yyyy", null).ToString("yyyy-MM-dd") + "'}\r\n";

            if (txtEndDate.Text != "")
            {
                sqlCmd = sqlCmd + ",RedeemToDate = { d '" + DateTime.ParseExact(txtEndDate.Text, "dd/MM/yyyy", null).ToString("yyyy-MM-dd") + "'}\r\n";
            }
            else
            {
                // A blank end-date box clears RedeemToDate to NULL.
                sqlCmd += ",RedeemToDate = null \r\n";
            }

            // Parses and re-prints the number with the current culture, so "1,500.00" is written
            // as 1500 under a culture that uses comma grouping.
            sqlCmd = sqlCmd + ",RedeemPoint = '" + Convert.ToDouble(txtPoint.Text) + "'\r\n";
            sqlCmd = sqlCmd + ",Description = '" + MySqlHelper.EscapeString(txtNote.Text) + "' \r\n";

            // A posted ckRdoActive value of "Y" stores 1, and any other value stores 0.
            if (Request.Form["ckRdoActive"].ToString() == "Y")
            {
                sqlCmd += ",Activated = 1 \r\n";
            }
            else
            {
                sqlCmd += ",Activated = 0 \r\n";
            }

            sqlCmd = sqlCmd + ",updateBy = " + Session["StaffID"];
            sqlCmd += "\r\n,UpdateDate = now()";
            sqlCmd = sqlCmd + "\r\n where RedeemID = '" + ViewState["RedeemID"].ToString() + "'";

            try
            {

                objDB.sqlExecute(sqlCmd, objConn);
                // On success the page shows an alert and reloads itself with the
                // JavaScript-encoded KeyID, so the form is refilled from the database.
                script = "alert('ทำการบันทึก ปรับปรุงเรียบร้อย');location.replace('RedeemEditPromo.aspx?KeyID=" + HttpUtility.JavaScriptStringEncode(Request.QueryString["KeyID"].ToString()) + "');";
            }
            catch (Exception ex)
            {
                script = "alert('ไม่สามารถทำการบันทึกได้" + ex.Message.Replace("\'", "") + "');";
            }


        }

    }

    /// <summary>
    /// Checks, in this order: the name is not empty, the points parse and are above zero, a start
    /// date is given, and the start date and any end date match dd/MM/yyyy. The first failure sets
    /// its alert in script and returns false. For example, points "0" fail the above-zero check,
    /// and "abc" throws and fails the parse check.
    /// </summary>
    public Boolean ckDataForm()
    {
        Boolean ck = false;

        if (txtName.Text == "")
        {
            script = "alert('กรุณาใส่ ชื่อรายการ');";
            return ck;
        }
        try
        {
            Double point = Convert.ToDouble(txtPoint.Text);
            if (point <= 0)
            {
                script = "alert('กรุณากำหนด คะแนนมากกว่า ศูนย์');";
                return ck;
            }
        }
        catch (Exception)
        {
            script = "alert('กรุณากำหนด คะแนนให้ถูกต้อง');";
            return ck;
        }
        if (TxtStartDate.Text == "")
        {
            script = "alert('กรุณากำหนด วันที่เริ่ม');";
            return ck;
        }
        try
        {
            DateTime.ParseExact(TxtStartDate.Text, "dd/MM/yyyy", null);
            if (txtEndDate.Text != "")
            {
                DateTime.ParseExact(txtEndDate.Text, "dd/MM/yyyy", null);
            }
        }
        catch (Exception)
        {
            script = "alert('กรุณากำหนด วันที่ให้ถูกต้อง');";
            return ck;
        }

        return true;



    }

    protected void LinkButtonSelectCou_Click(object sender, EventArgs e)
    {
        // The select and clear handlers only change ckID check boxes; nothing is saved until a
        // delete button posts back.
        foreach (GridViewRow gvr in GvCoupon.Rows)
        {
            ((CheckBox)gvr.FindControl("ckID")).Checked = true;
        }
    }

    protected void LinkButtonDeleteCou_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GvCoupon.Rows)
        {
            ((CheckBox)gvr.FindControl("ckID")).Checked = false;
        }
    }

    protected void LinkButtonSelectPro_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GvProduct.Rows)
        {
            ((CheckBox)gvr.FindControl("ckID")).Checked = true;
        }
    }

    protected void LinkButtonClearPro_Click(object sender, EventArgs e)
    {
        foreach (GridViewRow gvr in GvProduct.Rows)
        {
            ((CheckBox)gvr.FindControl("ckID")).Checked = false;
        }
    }

    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);
        // Closes the shared connection after the base unload, at the end of every request.
        objConn.Close();
    }
}
