/*
 * Integration tests that drive the promotion edit page over HTTP against a running site, then
 * check the rendered HTML and query the pos database directly. Open signs in as staff 7 and stores
 * the edit page's address in the shared url field. Post resubmits a page's form to that address,
 * so each Post needs an earlier Open on the same instance. The one HttpClient keeps its default
 * cookie handling across calls, so later requests share the signed-in session.
 */
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

// Drives src/RedeemEditPromo.aspx as ./run test serves it, with the promotions of tests/data.sql.
public class PageTests
{
    const string Site = "http://127.0.0.1:8080";
    readonly HttpClient client = new HttpClient();
    /// <summary>
    /// Set by Open and read by Post. Loading another page with client directly leaves it unchanged.
    /// </summary>
    string url;

    async Task<string> Open(int keyID)
    {
        url = Site + "/src/RedeemEditPromo.aspx?KeyID=" + keyID;
        // Requests the sign-in page with ReturnUrl set to the edit page, and returns the final
        // body, which the tests read as the edit page.
        return await client.GetStringAsync(Site + "/stubs/SignIn.aspx?StaffID=7&ReturnUrl=" + WebUtility.UrlEncode(url));
    }

    // Posts the page's form back as a browser does when `click` (a button's name or a link's ID) is clicked.
    async Task<string> Post(string html, string click, params string[] set)
    {
        var form = new Dictionary<string, string>();
        foreach (Match input in Regex.Matches(html, "<input [^>]*>"))
        {
            // Collects every name="value" attribute pair of the tag. A duplicate attribute name
            // makes ToDictionary throw, and a tag without a type attribute makes a["type"] throw.
            var a = Regex.Matches(input.Value, "(\\w+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));
            string type = a["type"], name = a.GetValueOrDefault("name");
            // Mirrors what a browser submits: unnamed inputs are left out, unchecked checkboxes
            // and radios are left out, and of the submit or image buttons only the clicked one is
            // sent. With click "bntUpdate", a bntDeleteProduct button is dropped.
            if (name == null || (type is "checkbox" or "radio" && !a.ContainsKey("checked")) || (type is "submit" or "image" && name != click)) continue;
            // An input with no value attribute posts "on", as a browser does for a checked
            // checkbox.
            form[name] = a.GetValueOrDefault("value", "on");
        }
        // The optional \r?\n drops the single line break written right after the opening tag, as
        // HTML parsing does. Text containing '<' is cut at that character.
        foreach (Match m in Regex.Matches(html, "<textarea [^>]*name=\"(\\w+)\"[^>]*>\r?\n?([^<]*)<"))
            form[m.Groups[1].Value] = WebUtility.HtmlDecode(m.Groups[2].Value);
        // A link ID such as "LinkButtonSelectPro" is not a form field, so it is posted as
        // __EVENTTARGET, which is how its postback script submits.
        if (!form.ContainsKey(click)) form["__EVENTTARGET"] = click;
        // set holds name/value pairs applied last, so they override the collected values. An odd
        // count throws IndexOutOfRangeException.
        for (int i = 0; i < set.Length; i += 2) form[set[i]] = set[i + 1];
        var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
        return await response.Content.ReadAsStringAsync();
    }

    static string Sql(string query)
    {
        // -N leaves out column headers, so the output is only tab-separated rows from the pos
        // database.
        var p = Process.Start(new ProcessStartInfo("mariadb", new[] { "-uroot", "-N", "pos", "-e", query }) { RedirectStandardOutput = true });
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        // Trim removes the trailing newline, so a single value compares directly.
        return output.Trim();
    }

    /// <summary>
    /// Expects value to come right before name in the tag. When nothing matches, this returns "".
    /// </summary>
    static string Value(string html, string id) =>
        WebUtility.HtmlDecode(Regex.Match(html, "value=\"([^\"]*)\" name=\"" + id + "\"").Groups[1].Value);

    /// <summary>
    /// Counts the grid's row checkboxes, named grid$ctlNN$ckID, whose name is directly followed by
    /// checked.
    /// </summary>
    static int Checked(string html, string grid) => Regex.Matches(html, "name=\"" + grid + "\\$ctl\\d+\\$ckID\" checked").Count;

    [Fact]
    public async Task OpeningAProductPromotionShowsItsValuesAndProducts()
    {
        string html = await Open(901);
        Assert.Equal("แลกกาแฟ", Value(html, "txtName"));
        Assert.Equal("1,500.00", Value(html, "txtPoint"));
        // Points are shown with thousands separators and two decimals, and dates as dd/MM/yyyy.
        Assert.Equal("05/01/2026", Value(html, "TxtStartDate"));
        Assert.Equal("31/12/2026", Value(html, "txtEndDate"));
        Assert.Contains("<option selected=\"selected\" value=\"1\">", html);
        Assert.Contains(">\r\nเฉพาะสาขาหลัก</textarea>", html);
        // The page's script checks the first type radio and shows the product panel.
        Assert.Contains("[0].checked = \"true\"; ShowProduct();", html);
        Assert.Contains("<td>901</td><td>P901</td><td>ลาเต้เย็น</td>", html);
        Assert.Contains("<td>902</td><td>P902</td><td>มอคค่าร้อน</td>", html);
    }

    [Fact]
    public async Task OpeningACouponPromotionShowsItsCoupon()
    {
        string html = await Open(902);
        Assert.Equal("", Value(html, "txtEndDate"));
        Assert.Contains("<option selected=\"selected\" value=\"2\">", html);
        Assert.Contains("ShowCoupon();", html);
        Assert.Contains("<td>901 - คูปองลด 50 บาท</td><td>ลด 50</td><td>3</td><td>ไม่มีกำหนด</td>", html);
        html = await Open(906); // an inactive promotion lists no coupon, and still opens
        Assert.Equal("แลกคูปองปิด", Value(html, "txtName"));
        Assert.Contains("[1].checked = \"true\"; ShowCoupon();", html);
    }

    [Fact]
    public async Task SavingWritesTheFormToThePromotion()
    {
        string page = await Open(903);
        await client.GetStringAsync(Site + "/src/RedeemEditPromo.aspx?KeyID=902"); // another promotion opened in another tab
        string html = await Post(page, "bntUpdate", "txtName", "บันทึกแล้ว", "txtPoint", "2,000.50",
            "TxtStartDate", "15/03/2026", "txtEndDate", "", "txtNote", "หลังบันทึก", "ckRdoActive", "N");
        Assert.Contains("alert('ทำการบันทึก ปรับปรุงเรียบร้อย');location.replace('RedeemEditPromo.aspx?KeyID=903');", html);
        html = await Open(903);
        Assert.Equal("บันทึกแล้ว", Value(html, "txtName"));
        Assert.Equal("2,000.50", Value(html, "txtPoint"));
        Assert.Equal("15/03/2026", Value(html, "TxtStartDate"));
        Assert.Equal("", Value(html, "txtEndDate"));
        Assert.Contains(">\r\nหลังบันทึก</textarea>", html);
        Assert.Contains("[1].checked = \"true\";", html);
        // UpdateBy is the signed-in staff 7. The second column prints 1 when UpdateDate falls
        // within the last minute.
        Assert.Equal("7\t1", Sql("select UpdateBy, UpdateDate > now() - interval 1 minute from redeempointsetting where RedeemID = 903"));
        // Post went to url, which was still 903's address, so promotion 902, opened in between,
        // keeps its name.
        Assert.Equal("แลกคูปอง", Sql("select RedeemName from redeempointsetting where RedeemID = 902"));
    }

    [Theory]
    [InlineData("txtName", "", "alert('กรุณาใส่ ชื่อรายการ');")]
    [InlineData("txtPoint", "0", "alert('กรุณากำหนด คะแนนมากกว่า ศูนย์');")]
    [InlineData("txtPoint", "สิบ", "alert('กรุณากำหนด คะแนนให้ถูกต้อง');")]
    [InlineData("TxtStartDate", "", "alert('กรุณากำหนด วันที่เริ่ม');")]
    [InlineData("txtEndDate", "31/02/2026", "alert('กรุณากำหนด วันที่ให้ถูกต้อง');")]
    public async Task SavingAnInvalidFormAlertsAndChangesNothing(string field, string value, string alert)
    {
        // Each case combines a new name with one invalid field, so any save would show up as a
        // changed name.
        string html = await Post(await Open(905), "bntUpdate", "txtName", "ไม่ควรบันทึก", "ckRdoActive", "N", field, value);
        Assert.Contains(alert, html);
        Assert.Contains("value=\"N\" checked=\"checked\"", html); // the form keeps the chosen state for the next save
        Assert.Equal("ทดสอบตรวจสอบ", Value(await Open(905), "txtName"));
    }

    [Fact]
    public async Task RemovingCheckedProductsDeletesThem()
    {
        // Only the checkbox of grid row ctl02 is posted as checked.
        string html = await Post(await Open(904), "bntDeleteProduct", "GvProduct$ctl02$ckID", "on");
        Assert.Contains("alert('ลบ รายการเรียบร้อย');", html);
        Assert.DoesNotContain("มอคค่าร้อน", html);
        Assert.Contains("ลาเต้เย็น", html);
        Assert.Equal("901", Sql("select ProductID from redeempointproduct where RedeemID = 904"));
    }

    [Fact]
    public async Task RemovingWithNothingCheckedAsksToChoose()
    {
        // No checkbox is posted, because the freshly opened page renders none checked.
        string html = await Post(await Open(901), "bntDeleteProduct");
        Assert.Contains("alert('กรุณาเลือกรายการที่ต้องการ');", html);
        Assert.Equal("2", Sql("select count(*) from redeempointproduct where RedeemID = 901"));
    }

    [Theory]
    [InlineData(901, "GvProduct", "LinkButtonSelectPro", "LinkButtonClearPro", 2)]
    [InlineData(902, "GvCoupon", "LinkButtonSelectCou", "LinkButtonDeleteCou", 1)]
    public async Task SelectAllAndClearSetEveryCheckBox(int keyID, string grid, string selectAll, string clear, int rows)
    {
        // The link ID makes Post send __EVENTTARGET. rows is the number of products or coupons
        // listed for that promotion.
        string html = await Post(await Open(keyID), selectAll);
        Assert.Equal(rows, Checked(html, grid));
        // The posted form still carries every checked box, so a count of 0 shows that clear
        // unchecked them all.
        Assert.Equal(0, Checked(await Post(html, clear), grid));
    }
}
