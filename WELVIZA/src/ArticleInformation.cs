/*
 * SQLite table row pairing an article id with an integer open flag.
 */
using SQLite4Unity3d;
using System;


[Serializable]
public class ArticleInformation
{
	[PrimaryKey, AutoIncrement]
	public int id { get; set; }

	public int articleId { get; set; }

	public int isOpen { get; set; }
}
