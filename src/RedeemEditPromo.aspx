<%@ Page Language="C#" Inherits="RedeemEditPromo" %>
<%@ Register Assembly="AjaxControlToolkit" Namespace="AjaxControlToolkit" TagPrefix="cc1" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>แก้ไขรายการ Redeem</title></head>
<body>
<form id="form1" runat="server">
<asp:ScriptManager ID="ScriptManager1" runat="server" />
<h3><asp:Label ID="Label1" runat="server" Text="แก้ไขรายการ Redeem" /></h3>
<table>
<tr><td>ชื่อรายการ</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
<tr><td>คะแนนที่ใช้แลก</td><td><asp:TextBox ID="txtPoint" runat="server" /></td></tr>
<tr><td>วันที่เริ่ม</td><td><asp:UpdatePanel ID="UpdatePanel6" runat="server"><ContentTemplate>
  <asp:TextBox ID="TxtStartDate" runat="server" />
  <asp:ImageButton ID="ImgBtnStart" runat="server" ImageUrl="~/images/calendar.gif" OnClientClick="return false;" />
  <cc1:CalendarExtender ID="CalendarStart" runat="server" TargetControlID="TxtStartDate" PopupButtonID="ImgBtnStart" Format="dd/MM/yyyy" />
</ContentTemplate></asp:UpdatePanel></td></tr>
<tr><td>วันที่สิ้นสุด</td><td><asp:UpdatePanel ID="UpdatePanel7" runat="server"><ContentTemplate>
  <asp:TextBox ID="txtEndDate" runat="server" />
  <asp:ImageButton ID="ImgBtnEnd" runat="server" ImageUrl="~/images/calendar.gif" OnClientClick="return false;" />
  <cc1:CalendarExtender ID="CalendarEnd" runat="server" TargetControlID="txtEndDate" PopupButtonID="ImgBtnEnd" Format="dd/MM/yyyy" />
</ContentTemplate></asp:UpdatePanel></td></tr>
<tr><td>ประเภท Redeem</td><td><asp:UpdatePanel ID="UpdatePanel3" runat="server"><ContentTemplate>
  <asp:DropDownList ID="DdlRedeemType" runat="server" />
</ContentTemplate></asp:UpdatePanel></td></tr>
<tr><td>หมายเหตุ</td><td><asp:TextBox ID="txtNote" runat="server" TextMode="MultiLine" /></td></tr>
<tr><td>สถานะ</td><td><input type="radio" name="ckRdoActive" value="Y" <%= Request.Form["ckRdoActive"] != "N" ? "checked=\"checked\"" : "" %> />ใช้งาน
  <input type="radio" name="ckRdoActive" value="N" <%= Request.Form["ckRdoActive"] == "N" ? "checked=\"checked\"" : "" %> />ไม่ใช้งาน</td></tr>
</table>
<asp:Button ID="bntUpdate" runat="server" Text="บันทึก" OnClick="bntUpdate_Click" />
<div id="divProduct">
  <h4>สินค้าที่แลกได้</h4>
  <asp:UpdatePanel ID="UpdatePanel4" runat="server"><ContentTemplate>
    <asp:LinkButton ID="LinkButtonSelectPro" runat="server" Text="เลือกทั้งหมด" OnClick="LinkButtonSelectPro_Click" />
    <asp:LinkButton ID="LinkButtonClearPro" runat="server" Text="ยกเลิกที่เลือก" OnClick="LinkButtonClearPro_Click" />
  </ContentTemplate></asp:UpdatePanel>
  <asp:UpdatePanel ID="UpdatePanel2" runat="server"><ContentTemplate>
    <asp:GridView ID="GvProduct" runat="server" AutoGenerateColumns="false"><Columns>
      <asp:TemplateField><ItemTemplate><asp:CheckBox ID="ckID" runat="server" /></ItemTemplate></asp:TemplateField>
      <asp:BoundField DataField="ProductID" HeaderText="รหัส" />
      <asp:BoundField DataField="ProductCode" HeaderText="รหัสสินค้า" />
      <asp:BoundField DataField="ProductName" HeaderText="ชื่อสินค้า" />
      <asp:BoundField DataField="ProductGroupName" HeaderText="กลุ่มสินค้า" />
      <asp:BoundField DataField="ProductDeptName" HeaderText="แผนก" />
    </Columns></asp:GridView>
  </ContentTemplate></asp:UpdatePanel>
  <asp:Button ID="bntDeleteProduct" runat="server" Text="ลบสินค้าที่เลือก" OnClick="bntDeleteProduct_Click" />
</div>
<div id="divCoupon">
  <h4>คูปอง / บัตรกำนัลที่แลกได้</h4>
  <asp:UpdatePanel ID="UpdatePanel5" runat="server"><ContentTemplate>
    <asp:LinkButton ID="LinkButtonSelectCou" runat="server" Text="เลือกทั้งหมด" OnClick="LinkButtonSelectCou_Click" />
    <asp:LinkButton ID="LinkButtonDeleteCou" runat="server" Text="ยกเลิกที่เลือก" OnClick="LinkButtonDeleteCou_Click" />
  </ContentTemplate></asp:UpdatePanel>
  <asp:UpdatePanel ID="UpdatePanel1" runat="server"><ContentTemplate>
    <asp:GridView ID="GvCoupon" runat="server" AutoGenerateColumns="false"><Columns>
      <asp:TemplateField><ItemTemplate><asp:CheckBox ID="ckID" runat="server" /></ItemTemplate></asp:TemplateField>
      <asp:BoundField DataField="VoucherName" HeaderText="คูปอง / บัตรกำนัล" />
      <asp:BoundField DataField="VoucherHeader" HeaderText="หัวข้อ" />
      <asp:BoundField DataField="SoldVoucher" HeaderText="ขายแล้ว" />
      <asp:BoundField DataField="ExpireDate" HeaderText="วันหมดอายุ" />
    </Columns></asp:GridView>
  </ContentTemplate></asp:UpdatePanel>
</div>
</form>
<script type="text/javascript">
function show(on, off) { document.getElementById(on).style.display = ''; document.getElementById(off).style.display = 'none'; }
function ShowProduct() { show('divProduct', 'divCoupon'); }
function ShowCoupon() { show('divCoupon', 'divProduct'); }
<%= scriptRadio %>
<%= script %>
</script>
</body>
</html>
