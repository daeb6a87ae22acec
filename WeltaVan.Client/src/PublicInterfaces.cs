/*
 * Public contracts for asynchronous calls. IRequest is the caller's side, for observing or waiting
 * on a result, and IResponse is the side that delivers the result or an Error.
 */
using System;

namespace WeltaVan {
	public enum ClientStatus {
		NONE, CONNECTED, CONNECTING, DEAD
	}

	public interface IRequest {
		void OnResponse(Action handler);
		void OnError(Action<Error> handler);
		void Wait();
	}
	public interface IRequest<ResponseT> {
		void OnResponse(Action<ResponseT> handler);
		void OnError(Action<Error> handler);
		ResponseT Wait();
	}
	public interface IResponse {
		void ResponseReceived();
		void ErrorReceived(Error error);
	}
	public interface IResponse<ResponseT> {
		void ResponseReceived(ResponseT response);
		void ErrorReceived(Error error);
	}
}
