/*
 * Describes a breathing session as an ordered list of exercises plus display data. isStock,
 * stockId and counts identify built-in sessions, and WorkoutLog builds its log key from stockId
 * and counts. scratchName holds the label built for display.
 */
using System.Collections.Generic;

public class WorkoutSession
{
	private string name_;
	private string scratchName_;
	private string description_;
	private string author_;
	private string createDate_;
	private string source_;
	private List<WorkoutExercise> exercises_;
	private bool isStock_;
	private int stockId_;
	private int counts_;
	
    public WorkoutSession()
    {
		name_ = string.Empty;	
		description_ = string.Empty;
		scratchName = string.Empty;
		isStock_ = false;
		stockId_ = 0;
		counts_ = 0;
		exercises_ = new List<WorkoutExercise>();
    }
	
	public string name
	{
		get { return name_; }
		set { name_ = value; }
	}
	
	public string scratchName
	{
		get { return scratchName_; }
		set { scratchName_ = value; }
	}
	
	public string description
	{
		get { return description_; }
		set { description_ = value; }
	}
	
	public bool isStock
	{
		get { return isStock_; }
		set { isStock_ = value; }
	}
	
	public int stockId
	{
		get { return stockId_; }
		set { stockId_ = value; }
	}
	
	public int counts
	{
		get { return counts_; }
		set { counts_ = value; }
	}
	
	/// <summary>
	/// Returned by reference with no setter, so exercises are added to this list directly.
	/// </summary>
	public List<WorkoutExercise> exercises
	{
		get { return exercises_; }
	}
	
}
