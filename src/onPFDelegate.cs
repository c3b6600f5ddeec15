using Parse;

// Callback of every PFAgent call: the result, the Parse error code (-1 when none) and a message.
public delegate void onPFDelegate(PFCode _code, ParseException.ErrorCode _pfErr, string _msg);
