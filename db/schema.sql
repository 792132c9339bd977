CREATE TABLE IF NOT EXISTS redeempointtype (RedeemTypeID INT PRIMARY KEY, Description VARCHAR(100));
CREATE TABLE IF NOT EXISTS redeempointsetting (
  RedeemID INT AUTO_INCREMENT PRIMARY KEY, RedeemTypeID INT NOT NULL, RedeemName VARCHAR(200) NOT NULL,
  RedeemFromDate DATE NOT NULL, RedeemToDate DATE NULL, RedeemPoint DECIMAL(18,2) NOT NULL,
  CouponVoucherTypeID INT NOT NULL DEFAULT 0, Description VARCHAR(500), Activated TINYINT NOT NULL DEFAULT 1,
  Deleted TINYINT NOT NULL DEFAULT 0, InputBy INT, UpdateBy INT, InsertDate DATETIME, UpdateDate DATETIME);
CREATE TABLE IF NOT EXISTS redeempointproduct (RedeemID INT NOT NULL, ProductID INT NOT NULL, PRIMARY KEY (RedeemID, ProductID));
CREATE TABLE IF NOT EXISTS voucherdetail (
  VoucherTypeID INT PRIMARY KEY, VoucherTypeName VARCHAR(200), VoucherHeader VARCHAR(200), SoldVoucher INT,
  ExpireDate DATE NULL, Activated TINYINT NOT NULL DEFAULT 1, Deleted TINYINT NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS productgroup (ProductGroupID INT PRIMARY KEY, ProductGroupName VARCHAR(200));
CREATE TABLE IF NOT EXISTS productdept (ProductDeptID INT PRIMARY KEY, ProductGroupID INT, ProductDeptName VARCHAR(200));
CREATE TABLE IF NOT EXISTS products (ProductID INT PRIMARY KEY, ProductCode VARCHAR(50), ProductName VARCHAR(200), ProductDeptID INT);
INSERT IGNORE INTO redeempointtype VALUES (1, 'แลกสินค้า'), (2, 'แลกคูปอง / บัตรกำนัล');
