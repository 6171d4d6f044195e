-- Schema of the CodeKeeper .NET database. The program opens it through the OleDb stand-in
-- (stubs/OleDb), so the file keeps its .mdb name but is a SQLite database. The build makes
-- Database.mdb (only when missing) and Resources/ClearDatabase.mdb from this file with sqlite3.
-- Declared types give the CLR types Jet gave: INTEGER -> Int32, BOOLEAN (yes/no) -> Boolean,
-- TEXT -> String. Text columns are NOT NULL DEFAULT '' because the code casts them to string
-- and some inserts leave them out (categories have no author).

-- Categories (readonly true, langdb 'none') and code items (readonly false); parentid 0 is the
-- top level. The program hands out the ids itself (largest id + 1).
CREATE TABLE codeitems (
	id INTEGER NOT NULL PRIMARY KEY,
	name TEXT NOT NULL DEFAULT '',
	code TEXT NOT NULL DEFAULT '',
	notes TEXT NOT NULL DEFAULT '',
	parentid INTEGER NOT NULL DEFAULT 0,
	readonly BOOLEAN NOT NULL DEFAULT false,
	langdb TEXT NOT NULL DEFAULT '',
	author TEXT NOT NULL DEFAULT ''
);

-- Bookmarks on code items (codeid is codeitems.id).
CREATE TABLE bookmarks (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	name TEXT NOT NULL DEFAULT '',
	descr TEXT NOT NULL DEFAULT '',
	codeid INTEGER NOT NULL DEFAULT 0
);
