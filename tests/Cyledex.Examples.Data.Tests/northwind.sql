-- Purchase-order tables of the Northwind sample database, with a few rows, for the dataset tests.
DROP TABLE IF EXISTS "Purchase Order Details", "Purchase Orders", "Suppliers", "Products", "Employees";
CREATE TABLE "Employees" ("ID" int PRIMARY KEY, "Last Name" text, "First Name" text, "Job Title" text);
CREATE TABLE "Suppliers" ("ID" int PRIMARY KEY, "Company" text, "Last Name" text, "First Name" text);
CREATE TABLE "Products" ("ID" int PRIMARY KEY, "Product Code" text, "Product Name" text, "Standard Cost" numeric(19,4));
CREATE TABLE "Purchase Orders" ("Purchase Order ID" int PRIMARY KEY, "Supplier ID" int REFERENCES "Suppliers",
    "Created By" int REFERENCES "Employees", "Creation Date" timestamp, "Shipping Fee" numeric(19,4));
CREATE TABLE "Purchase Order Details" ("ID" int PRIMARY KEY, "Purchase Order ID" int REFERENCES "Purchase Orders",
    "Product ID" int REFERENCES "Products", "Quantity" numeric(18,4), "Unit Cost" numeric(19,4));
INSERT INTO "Employees" VALUES (1, 'Ward', 'Ada', 'Buyer'), (2, 'Lind', 'Bo', 'Purchasing Manager');
INSERT INTO "Suppliers" VALUES (1, 'Supplier A', 'Moss', 'Cy'), (2, 'Supplier B', 'Hale', 'Di');
INSERT INTO "Products" VALUES (1, 'P-1', 'Tea', 12.5), (2, 'P-2', 'Syrup', 7.25), (3, 'P-3', 'Rice', 3);
INSERT INTO "Purchase Orders" VALUES (10, 1, 2, '2011-03-01', 20), (11, 2, 1, '2011-03-02', 0);
INSERT INTO "Purchase Order Details" VALUES (100, 10, 1, 40, 12.5), (101, 11, 2, 100, 7.25), (102, 11, 3, 10, 3);
