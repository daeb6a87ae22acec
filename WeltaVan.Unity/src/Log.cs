/*
 * Forwards each Unity log message to Logger and adds the stack trace only for errors, exceptions
 * and asserts. Initialize always returns true.
 */
using UnityEngine;

namespace WeltaVan{

	static class Log{
		public static bool Initialize(){
			Application.RegisterLogCallback((condition, stacktrace, type) => {
				if(type == LogType.Error || type == LogType.Exception || type == LogType.Assert){
					Logger.Log("{0}: {1} Stack:\n{2}".FormatX(type, condition, stacktrace));
				} else {
					Logger.Log("{0}: {1}".FormatX(type, condition));
				}
			});
			return true;
		}
	}

}
