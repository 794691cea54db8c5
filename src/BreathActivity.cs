/*
 * Turns each step callback into a message broadcast to the notification target and its children.
 * The message name joins the prefix a subclass passes in with the callback's name, as in
 * exhaleStepDidPause. Lifecycle messages carry the step itself. Progress messages carry the
 * progressNotificationData object from ActivityStep, filled with this step and its timings.
 */
using UnityEngine;

/// <summary>
/// A breath phase that broadcasts each step notification as &lt;prefix&gt;&lt;Method&gt;, e.g.
/// "inhaleStepDidBegin", with the step itself (or its progress data) as argument.
/// </summary>
public abstract class BreathActivity : ActivityStep
{
	private string messagePrefix_;
	
	protected BreathActivity(string messagePrefix, string name, float duration, int ratio)
	{
		messagePrefix_ = messagePrefix;
		this.name = name;
		this.duration = duration;
		this.ratio = ratio;
	}
	
	private void notify(GameObject notificationTarget, string method, object arg)
	{
		// DontRequireReceiver lets a message pass without error when no component under the target
		// has a method of that name.
		notificationTarget.BroadcastMessage(messagePrefix_ + method, arg, SendMessageOptions.DontRequireReceiver);
	}
	
	public override void stepWillBegin(GameObject notificationTarget)
	{
		notify(notificationTarget, "StepWillBegin", this);
	}
	
	public override void stepDidBegin(GameObject notificationTarget)
	{
		notify(notificationTarget, "StepDidBegin", this);
	}
	
	public override void stepWillPause(GameObject notificationTarget)
	{
		notify(notificationTarget, "StepWillPause", this);
	}
	
	public override void stepDidPause(GameObject notificationTarget)
	{
		notify(notificationTarget, "StepDidPause", this);
	}
	
	public override void stepWillEnd(GameObject notificationTarget)
	{
		notify(notificationTarget, "StepWillEnd", this);
	}
	
	public override void stepDidEnd(GameObject notificationTarget)
	{
		notify(notificationTarget, "StepDidEnd", this);
	}
	
	public override void stepDidProgress(GameObject notificationTarget, float inProcessTime, float inProcessPercentage, float inProcessExerciseTime, float inProcessExercisePercentage)
	{
		ActivityProgressNotificationData progress = progressNotificationData;
		// data is set to this step so receivers of the progress data can tell which phase sent it.
		progress.data = this;
		progress.elapsedTime = inProcessTime;
		progress.percentComplete = inProcessPercentage;
		progress.elapsedExerciseTime = inProcessExerciseTime;
		progress.percentExerciseComplete = inProcessExercisePercentage;
		notify(notificationTarget, "StepDidProgress", progress);
	}
}
