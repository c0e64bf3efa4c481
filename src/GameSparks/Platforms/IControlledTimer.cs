/*
 * Extends IGameSparksTimer with an Update method through which the caller supplies a tick count.
 */
namespace GameSparks.Platforms
{
  public interface IControlledTimer : IGameSparksTimer
  {
    void Update(long ticks);
  }
}
