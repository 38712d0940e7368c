/*
 * Builds a square map whose value depends only on the larger of the |x| and |y| offsets from the
 * centre, passed through a curve that is 0 at the centre and rises to 1 toward the edges.
 */
using UnityEngine;

public static class FalloffGenerator
{
    public static float[,] GenerateFallofMap(int size)//生成一个衰变函数图，如果使用方格形判断，可以直接使用这个欧式距离图。但是我们需要使用一些特制的形状，使得边界处为0，中间为1，可以直接通过估值运算获取到这里使用方形根据x，y轴数据获取
    {
        float[,] map = new float[size, size];
        for (int i = 0; i < size; i++)
            for (int j = 0; j < size; j++)
            {
                // For example, with size 100, i = 0 gives -1 and i = 99 gives 0.98.
                float x = i / (float)size * 2 - 1;//使得x y的数据都为正负1
                float y = j / (float)size * 2 - 1;
                float value = Mathf.Max(Mathf.Abs(x), Mathf.Abs(y));//获取到x y中取值最大的那个数
                map[i, j] = Evaluate(value);//将曲线数据带入使得边缘逐渐递减，中间居中
            }
        return map;
    }
    static float Evaluate(float value)//自动生成离岸函数
    {
        float a = 3;
        float b = 2.2f;

        // Tracing the curve: v = 0 gives 0, v = 0.5 gives about 0.086, and v = 1 gives 1.
        return Mathf.Pow(value, a) / (Mathf.Pow(value, a) + Mathf.Pow(b - b * value, a));
    }

}
