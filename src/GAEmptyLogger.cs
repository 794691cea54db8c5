/*
 * Implements IGALogger with every method left empty, so any log or request call does nothing.
 */
using LitJson;
using UnityEngine;

public class GAEmptyLogger : IGALogger {
	
	public GAEmptyLogger() : base() {
	}
	
	public void log(string data) {
	}

	public void logStartRequest(string url) {
	}
	
	public void logSuccessfulRequest(string url) {
	}
	
	public void logFailedRequest(string url, string error) {
	}

}
