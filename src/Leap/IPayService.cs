/*
 * Initialize takes the PayDelegate callback together with the registration info, while Pay returns
 * nothing.
 */
namespace Leap {
	public interface IPayService {
		bool Initialize(RegisterInfo registerInfo, PayDelegate callback);
		void Pay(PayOrderInfo payOrderInfo);

		void Uninitialize();
	}
}
