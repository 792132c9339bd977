REPLACE INTO productgroup VALUES (901, 'เครื่องดื่ม');
REPLACE INTO productdept VALUES (901, 901, 'กาแฟ');
REPLACE INTO products VALUES (901, 'P901', 'ลาเต้เย็น', 901), (902, 'P902', 'มอคค่าร้อน', 901);
REPLACE INTO voucherdetail VALUES (901, 'คูปองลด 50 บาท', 'ลด 50', 3, NULL, 1, 0);
REPLACE INTO redeempointsetting (RedeemID, RedeemTypeID, RedeemName, RedeemFromDate, RedeemToDate, RedeemPoint,
  CouponVoucherTypeID, Description, Activated) VALUES
  (901, 1, 'แลกกาแฟ', '2026-01-05', '2026-12-31', 1500, 0, 'เฉพาะสาขาหลัก', 1),
  (902, 2, 'แลกคูปอง', '2026-02-01', NULL, 300, 901, 'คูปองส่วนลด', 1),
  (903, 1, 'ทดสอบบันทึก', '2026-01-05', '2026-12-31', 1500, 0, 'ก่อนบันทึก', 1),
  (904, 1, 'ทดสอบลบ', '2026-01-05', NULL, 100, 0, '', 1),
  (905, 1, 'ทดสอบตรวจสอบ', '2026-01-05', NULL, 100, 0, '', 1),
  (906, 2, 'แลกคูปองปิด', '2026-02-01', NULL, 300, 901, '', 0);
DELETE FROM redeempointproduct WHERE RedeemID BETWEEN 901 AND 905;
INSERT INTO redeempointproduct VALUES (901, 901), (901, 902), (904, 901), (904, 902);
