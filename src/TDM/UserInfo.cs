/*
 * Holds a player's profile and serializes it field by field in a fixed order: three strings, then
 * four ints, with Gender stored as its int value.
 */
namespace TDM {
  public class UserInfo : TBufferBase {
    /// <summary>
    /// 玩家唯一ID
    /// </summary>
    public string UserID = string.Empty;

    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string NickName = string.Empty;

	/// <summary>
    /// 登录服务器
    /// </summary>
    public string Region = string.Empty;

    /// <summary>
    /// 玩家登入系统来源
    /// </summary>
    public int AccountType ;

    /// <summary>
    /// 玩家游戏内性别
    /// </summary>
    public UserGender Gender;

    /// <summary>
    /// 用户年龄
    /// </summary>
    public int Age;

	/// <summary>
	/// 用户等级
	/// </summary>
    public int Level;

    public UserInfo() {
    }

    public override void WriteTo(TBufferWriter writer) {
      int g = (int)Gender;
      writer.Write(UserID);
      writer.Write(NickName);
      writer.Write(Region);
      writer.Write(AccountType);
      writer.Write(g);
      writer.Write(Age);
      writer.Write(Level);
    }

    /// <summary>
    /// The reads must match WriteTo's order exactly, so a new field has to be added at the same
    /// position in both methods.
    /// </summary>
    public override void ReadFrom(TBufferReader reader) {
      int g = 0;
      reader.Read(ref UserID);
      reader.Read(ref NickName);
      reader.Read(ref Region);
      reader.Read(ref AccountType);
      reader.Read(ref g);
      reader.Read(ref Age);
      reader.Read(ref Level);
      // Gender is read into a plain int and cast afterwards, so any number read, even one with no
      // named member, becomes a UserGender value.
      Gender = (UserGender)g;
    }
  }
}
