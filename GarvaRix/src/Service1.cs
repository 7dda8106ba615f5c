/*
 * Holds an empty DoWork method; calling it has no effect.
 */
namespace GarvaRix
{
    public class Service1
    {
        public void DoWork()
        {

        }
    }
}
