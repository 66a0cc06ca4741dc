-- The example's table and stored procedures, loaded into MariaDB behind the SQL Server stand-in.
CREATE OR REPLACE TABLE Memo (Id INT AUTO_INCREMENT PRIMARY KEY, Title VARCHAR(50), Body VARCHAR(200));
DELIMITER //
CREATE OR REPLACE PROCEDURE memo_insert(IN NewTitle VARCHAR(50), IN NewBody VARCHAR(200))
    INSERT INTO Memo (Title, Body) VALUES (NewTitle, NewBody) //
CREATE OR REPLACE PROCEDURE memo_list()
    SELECT Title, Body FROM Memo ORDER BY Id //
DELIMITER ;
