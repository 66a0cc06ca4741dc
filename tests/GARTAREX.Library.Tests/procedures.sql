-- Tables and stored procedures of the database tests, loaded into MariaDB behind the SQL Server stand-in.
CREATE OR REPLACE TABLE Item (Id INT PRIMARY KEY, ItemName VARCHAR(50) NULL, Price INT NULL, Added DATETIME NULL, Picture VARBINARY(100) NULL);
CREATE OR REPLACE TABLE CodeBook (Code VARCHAR(10) PRIMARY KEY, CodeName VARCHAR(50));
INSERT INTO CodeBook VALUES ('A01', 'Apple'), ('A02', 'Apricot'), ('B01', 'Banana');
DELIMITER //
CREATE OR REPLACE PROCEDURE item_insert(IN NewName VARCHAR(50), IN NewPrice INT, OUT NewId INT)
BEGIN
    SET NewId = (SELECT COALESCE(MAX(Id), 0) + 1 FROM Item);
    INSERT INTO Item (Id, ItemName, Price) VALUES (NewId, NewName, NewPrice);
END //
CREATE OR REPLACE PROCEDURE item_add(IN NewName VARCHAR(50), IN NewPrice INT)
    INSERT INTO Item (Id, ItemName, Price) SELECT COALESCE(MAX(Id), 0) + 1, NewName, NewPrice FROM Item //
CREATE OR REPLACE PROCEDURE item_picture(IN NewName VARCHAR(50), IN NewPicture VARBINARY(100))
    INSERT INTO Item (Id, ItemName, Picture) SELECT COALESCE(MAX(Id), 0) + 1, NewName, NewPicture FROM Item //
CREATE OR REPLACE PROCEDURE item_delete(IN OldName VARCHAR(50))
    DELETE FROM Item WHERE ItemName = OldName //
CREATE OR REPLACE PROCEDURE item_update(IN OldName VARCHAR(50), IN NewPrice INT)
    UPDATE Item SET Price = NewPrice WHERE ItemName = OldName //
CREATE OR REPLACE PROCEDURE item_raise()
    UPDATE Item SET Price = Price + 1 //
CREATE OR REPLACE PROCEDURE item_clear()
    DELETE FROM Item //
CREATE OR REPLACE PROCEDURE item_count(IN MinPrice INT, OUT ItemCount INT)
    SELECT COUNT(*) INTO ItemCount FROM Item WHERE Price >= MinPrice //
CREATE OR REPLACE PROCEDURE item_label(IN NewName VARCHAR(50), OUT Label VARCHAR(60))
    SET Label = CONCAT(NewName, ' & <co>') //
CREATE OR REPLACE PROCEDURE item_select(IN NamePattern VARCHAR(50))
    SELECT ItemName, Price, Added, Picture FROM Item WHERE ItemName LIKE NamePattern OR ItemName IS NULL ORDER BY Id //
CREATE OR REPLACE PROCEDURE item_prices(IN NamePattern VARCHAR(50))
    SELECT ItemName, Price FROM Item WHERE ItemName LIKE NamePattern ORDER BY Id //
CREATE OR REPLACE PROCEDURE item_summary()
BEGIN
    SELECT ItemName, Price FROM Item ORDER BY Id;
    SELECT COUNT(*) AS ItemCount FROM Item;
END //
CREATE OR REPLACE PROCEDURE code_find(IN CodePrefix VARCHAR(10))
    SELECT Code, CodeName FROM CodeBook WHERE Code LIKE CONCAT(CodePrefix, '%') ORDER BY Code //
CREATE OR REPLACE PROCEDURE item_fail()
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'no such item' //
DELIMITER ;
