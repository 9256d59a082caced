using UnityEngine;
using System;
using System.Data;
using Mono.Data.Sqlite;

/// <summary>
/// Base de datos SQLite de las partidas: la tabla de dificultades completadas y la de la partida
/// guardada (una sola fila). El fichero vive en Application.persistentDataPath. Los nombres de
/// tablas y columnas son constantes de esta clase; todos los valores van como parametros.
/// </summary>
public class dbAccess {
	private const string databaseFile = "saves.db";

	// Dificultades completadas: una fila por dificultad terminada (1 normal .. 4 heroico).
	// INT (no INTEGER) para que el lector devuelva Int32: MainMenu lo convierte con (int).
	public string tableDiffName = "completedDifficulties";
	public string[] tableDiffFields = { "difficulty" };
	public string[] tableDiffTypes = { "INT" };

	// Partida guardada: 27 columnas en el orden de la fila que inserta MainMenu.startNewGame.
	public string tableSavesName = "savedGame";
	public string[] tableSavesFields = {
		"id", "scene", "checkpoint", "difficulty", "date",
		"experience", "physicPoints", "magicPoints",
		"strength", "defense", "dexterity", "faith",
		"piromancyLevel", "necromancyLevel", "holyLevel", "lightningLevel",
		"piromancyDamage", "necromancyDamage", "holyDamage", "lightningDamage",
		"holyProtection", "health", "mana", "maxHealth", "maxMana",
		"playerLevel", "continues" };
	public string[] tableSavesTypes = {
		"INTEGER PRIMARY KEY", "INT", "INT", "INT", "TEXT",
		"INT", "INT", "INT",
		"INT", "INT", "INT", "INT",
		"INT", "INT", "INT", "INT",
		"INT", "INT", "INT", "INT",
		"REAL", "REAL", "REAL", "REAL", "REAL",
		"INT", "INT" };

	private SqliteConnection dbConnection;
	private SqliteCommand dbCommand;
	private IDataReader reader;

	public void openDatabase () {
		string path = Application.persistentDataPath + "/" + databaseFile;

		dbConnection = new SqliteConnection("URI=file:" + path);
		dbConnection.Open();
	}

	/// <summary>
	/// Cierra el ultimo lector y comando antes que la conexion (los llamadores no los cierran).
	/// </summary>
	public void closeDatabase () {
		closeReader();

		if (dbConnection != null) {
			dbConnection.Close();
			dbConnection.Dispose();
			dbConnection = null;
		}
	}

	private void closeReader () {
		if (reader != null) {
			reader.Close();
			reader.Dispose();
			reader = null;
		}

		if (dbCommand != null) {
			dbCommand.Dispose();
			dbCommand = null;
		}
	}

	private SqliteCommand newCommand (string sql) {
		closeReader();

		dbCommand = dbConnection.CreateCommand();
		dbCommand.CommandText = sql;
		return dbCommand;
	}

	/// <summary>
	/// Throws SqliteException when the table does not exist (MainMenu and WhenLevelLoads create it
	/// then).
	/// </summary>
	public IDataReader selectAllFrom (string tableName) {
		SqliteCommand command = newCommand("SELECT * FROM " + tableName);
		reader = command.ExecuteReader();
		return reader;
	}

	public void createTable (string tableName, string[] fields, string[] types) {
		string sql = "CREATE TABLE IF NOT EXISTS " + tableName + " (";

		for (int i = 0; i < fields.Length; i++) {
			if (i > 0) {
				sql += ", ";
			}
			sql += fields[i] + " " + types[i];
		}
		sql += ")";

		newCommand(sql).ExecuteNonQuery();
	}

	/// <summary>
	/// Every value is bound as a parameter; the text "null" binds as NULL (so an INTEGER PRIMARY
	/// KEY gets its id assigned). SQLite turns the other texts into the column's type.
	/// </summary>
	public void insertRow (string tableName, string[] fields, string[] values) {
		string sql = "INSERT INTO " + tableName + " (" + string.Join(", ", fields) + ") VALUES (";

		for (int i = 0; i < fields.Length; i++) {
			if (i > 0) {
				sql += ", ";
			}
			sql += "@p" + i;
		}
		sql += ")";

		SqliteCommand command = newCommand(sql);

		for (int i = 0; i < fields.Length; i++) {
			object value = values[i];

			if (values[i] == null || values[i] == "null") {
				value = DBNull.Value;
			}

			command.Parameters.Add(new SqliteParameter("@p" + i, value));
		}

		command.ExecuteNonQuery();
	}

	public void deleteAllRows (string tableName) {
		newCommand("DELETE FROM " + tableName).ExecuteNonQuery();
	}

	public string getDateTime () {
		return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
	}

	/// <summary>
	/// Writes the game (in loadLevel.saveGame's order) and the date into the save row. Without a
	/// row (a new game whose insert failed) the row is created.
	/// </summary>
	public void updateSaves (int scene, int checkpoint, int difficulty, int experience, int physicPoints, int magicPoints,
	                         int strength, int defense, int dexterity, int faith,
	                         int piromancyLevel, int necromancyLevel, int holyLevel, int lightningLevel,
	                         int piromancyDamage, int necromancyDamage, int holyDamage, int lightningDamage,
	                         float holyProtection, float health, float mana, float maxHealth, float maxMana,
	                         int playerLevel, int continues) {
		// Valores en el orden de tableSavesFields a partir de "scene" (sin el id)
		object[] values = { scene, checkpoint, difficulty, getDateTime(), experience, physicPoints, magicPoints,
							strength, defense, dexterity, faith,
							piromancyLevel, necromancyLevel, holyLevel, lightningLevel,
							piromancyDamage, necromancyDamage, holyDamage, lightningDamage,
							holyProtection, health, mana, maxHealth, maxMana,
							playerLevel, continues };
		int totalValues = values.Length;

		string sql = "UPDATE " + tableSavesName + " SET ";
		for (int i = 0; i < totalValues; i++) {
			if (i > 0) {
				sql += ", ";
			}
			sql += tableSavesFields[i + 1] + " = @p" + i;
		}

		SqliteCommand command = newCommand(sql);
		addParameters(command, values);

		if (command.ExecuteNonQuery() == 0) {
			// No habia fila: crearla
			sql = "INSERT INTO " + tableSavesName + " (";
			string parameters = "";
			for (int i = 0; i < totalValues; i++) {
				if (i > 0) {
					sql += ", ";
					parameters += ", ";
				}
				sql += tableSavesFields[i + 1];
				parameters += "@p" + i;
			}
			sql += ") VALUES (" + parameters + ")";

			command = newCommand(sql);
			addParameters(command, values);
			command.ExecuteNonQuery();
		}
	}

	private void addParameters (SqliteCommand command, object[] values) {
		for (int i = 0; i < values.Length; i++) {
			command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
		}
	}
}
