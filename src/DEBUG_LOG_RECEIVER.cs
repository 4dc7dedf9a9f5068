/*
 * While enabled, prepends each Unity log message to TXT, newest on top, and keeps the latest
 * message and stack trace.
 */
using UnityEngine; // Required for Unity solution.
using UnityEngine.UI;

public class debug_log_receiver : MonoBehaviour
{
	public string output = string.Empty;
	public string stack = string.Empty;
	public Text TXT;
	void Awake()
	{
		TXT.text=string.Empty;	
	}
	void OnEnable()
	{
		Application.logMessageReceived += HandleLog;
	}
	
	void OnDisable()
	{
		Application.logMessageReceived -= HandleLog;
	}
	
	void HandleLog(string logString, string stackTrace, LogType type)
	{
		output = logString;
		stack = stackTrace;
		TXT.text=TXT.text.Insert(0,logString+"\n\n");
	}
	
	void Update()
	{
		
	}
}
