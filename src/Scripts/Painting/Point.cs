/*
 * An integer x, y pair whose ToString gives both values separated by one space, such as "3 7".
 */
namespace Painting
{
    public class Point
    {
        public int x;
        public int y;
        public Point(int _x,int _y)
        {
            x = _x;
            y = _y;
        }

        public override string ToString()
        {
            return "" + x + " " + y;
        }
    } 
}
