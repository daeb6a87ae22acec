/*
 * Joins both sides of a request in one object. The delivery methods notify one event for responses
 * and one for errors, and callers either observe those events or block. The untyped and typed
 * classes differ only in carrying a ResponseT value.
 */
using System;

namespace WeltaVan {
	public class RequestResponse : IRequest, IResponse {
		IEvent ResponseEvent;
		IEvent<Error> ErrorEvent;
		public RequestResponse(IEvent responseEvent, IEvent<Error> errorEvent) {
			ResponseEvent = responseEvent;
			ErrorEvent = errorEvent;
		}
		public RequestResponse() : this(new OnceEvent(), new OnceEvent<Error>()) {}

		public void OnResponse(Action handler) {
			ResponseEvent.AddObserver(handler);
		}
		public void OnError(Action<Error> handler) {
			ErrorEvent.AddObserver(handler);
		}

		public void ResponseReceived() {
			ResponseEvent.Notify();
		}
		public void ErrorReceived(Error error) {
			ErrorEvent.Notify(error);
		}

		/// <summary>
		/// Blocks the calling thread until either event fires, then rethrows a received Error
		/// through Error.Throw.
		/// </summary>
		public void Wait() {
			var wait = new WaitFor();
			Error error = null;
			OnError(e => {
				error = e;
				wait.Ready();
			});
			OnResponse(
				() => wait.Ready()
			);
			wait.Wait();
			// If both events fired, the error wins.
			if (error != null) {
				error.Throw();
			}
		}
	}
	public class RequestResponse<ResponseT> : IRequest<ResponseT>, IResponse<ResponseT> {
		IEvent<ResponseT> ResponseEvent;
		IEvent<Error> ErrorEvent;
		public RequestResponse(IEvent<ResponseT> responseEvent, IEvent<Error> errorEvent) {
			ResponseEvent = responseEvent;
			ErrorEvent = errorEvent;
		}
		public RequestResponse() : this(new OnceEvent<ResponseT>(), new OnceEvent<Error>()) {}

		public void OnResponse(Action<ResponseT> handler) {
			ResponseEvent.AddObserver(handler);
		}
		public void OnError(Action<Error> handler) {
			ErrorEvent.AddObserver(handler);
		}

		public void ResponseReceived(ResponseT response) {
			ResponseEvent.Notify(response);
		}
		public void ErrorReceived(Error error) {
			ErrorEvent.Notify(error);
		}

		/// <summary>
		/// Blocks until a response or an error arrives. It returns the response, or rethrows the
		/// Error through Error.Throw. A recorded error takes precedence over any response.
		/// </summary>
		public ResponseT Wait() {
			var wait = new WaitFor();
			ResponseT response = default(ResponseT);
			Error error = null;
			OnError(e => {
				error = e;
				wait.Ready();
			});
			OnResponse(r => {
				response = r;
				wait.Ready();
			});
			wait.Wait();
			if (error != null) {
				error.Throw();
			}
			return response;
		}
	}
}
