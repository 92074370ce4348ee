internal partial struct spr᪴
{
    private static void ᜂ(hk renderer, ayr chart, System.Drawing.Rectangle bounds, aul series)
    {
        int pieRadius = chart.rdk();
        int secondRadius = chart.ᜉ();
        int gap = chart.rdl();
        bks _f;
        _f = series.ᝄ();
        int _el;
        _el = bounds.Width - (2 * pieRadius + gap + 2 * secondRadius);
        int _offsetPieX;
        _offsetPieX = bounds.X + _el / 2 + pieRadius;
        int _offsetPieY;
        _offsetPieY = bounds.Y + bounds.Height / 2;
        int _offsetDoughnutX; _offsetDoughnutX = bounds.Right - _el / 2 - secondRadius;
        int _offsetDoughnutY; _offsetDoughnutY = _offsetPieY;

        chart.ᜪ();
        int _indexOf;
        _indexOf = series.pae();

        sprἢ _vvd;
        _vvd = series.ᜏ();

        int lenn;
        lenn = _vvd.Count;

        int firstCount;
        firstCount = 0;
        int secondCount;
        secondCount = 0;
        if (lenn == 1)
        {
            firstCount = 1;
            secondCount = 1;
        }
        else
        {
            if (series.ᜧ() == spr्.ᜀ)
            {
                secondCount = sprច.ᜅ(lenn / 3f);
            }
            else if (series.ᜰ() <= 0)
            {
                secondCount = sprច.ᜅ(lenn / 3f);
            }
            else
            {
                secondCount = (int)series.ᜰ();
                if (secondCount > lenn)
                {
                    secondCount = lenn;
                }
            }
            firstCount = lenn - secondCount + 1;
        }

        double[] values;
        values = new double[firstCount]; //数值
        double[] values1;
        values1 = new double[secondCount];  //另一半的数值

        double total = 0.0;
        double total2 = 0.0;
        double totalF = 0.0;//所有数值
        int n = 0;
        for (n = 0; n < lenn; n++)
        {
            if (n + 1 < firstCount)
            {
                values[n + 1] = System.Math.Abs(_vvd.ᜀ(n).ᜎ());
                total += values[n + 1];
            }
            else
            {
                values1[n + 1 - firstCount] = System.Math.Abs(_vvd.ᜀ(n).ᜎ());
                total2 += values1[n + 1 - firstCount];
            }
            totalF += System.Math.Abs(_vvd.ᜀ(n).ᜎ());
        }

        values[0] = total2;
        total += total2;

        double _startAngle;
        _startAngle = total == 0 ? 0 : -System.Math.Abs(values[0]) / total * 360 / 2;
        if (firstCount == 1)
            _startAngle = 0;
        double sweepAngle; //每个扇形所占的角度
        sweepAngle = 0;
        double b1;
        b1 = (double)pieRadius / (double)(1 + series.__n844e20388dd97f9e974f1348() / 100.0f);
        System.Drawing.RectangleF oval;
        oval = new System.Drawing.RectangleF((float)(_offsetPieX - b1), (float)(_offsetPieY - b1), (float)(2 * b1), (float)(2 * b1));
        double incline;
        incline = -_startAngle;
        for (int dot = 0; dot < values.Length; dot++)
        {
            bks tempPoint = null;
            if (values[dot] == 0)
            {
                continue;
            }
            if (dot != 0)
            {
                tempPoint = _vvd.ᜁ(dot - 1);
            }
            else if (_f != null)
            {
                System.Drawing.Color[] colors = chart.ᜬ().ᜀ().ᜀ(chart.__n8e460346e8391531988bbcb9(), lenn + 1);
                System.Drawing.Color color = colors[lenn];
                _f.trf().ᜀ(color);
                tempPoint = _f;
            }
            sweepAngle = ᜀ(values[dot], total);
            if (sweepAngle == 0)
            {
                sweepAngle = 0.001;
            }
            if (tempPoint == null)
            {
                _startAngle += sweepAngle;
                incline -= sweepAngle;
                continue;
            }
            if (tempPoint.__n8e460346e8391531988bbcb9() > 0f)
            {
                ᜀ(tempPoint, oval, _startAngle, (float)sweepAngle, incline);
            }
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            gp.AddPie(oval.X, oval.Y, oval.Width, oval.Height, (float)_startAngle, (float)sweepAngle);
            tempPoint.trf().ᜀ(gp);
            if (tempPoint.__n8e460346e8391531988bbcb9() > 0f)
            {
                renderer.ᜃ();
            }
            _startAngle += sweepAngle;
            incline -= sweepAngle;
        }

        _startAngle = total == 0 ? 0 : -System.Math.Abs(values[0]) / total * 360 / 2;
        if (firstCount == 1)
            _startAngle = 0;
        incline = -_startAngle;
        for (int dot = 0; dot < values.Length; dot++)
        {
            bks tempPoint = null;
            if (values[dot] == 0)
            {
                continue;
            }
            if (dot != 0)
            {
                tempPoint = _vvd.ᜁ(dot - 1);
            }
            else if (_f != null)
            {
                tempPoint = _f;
            }
            sweepAngle = ᜀ(values[dot], total);
            if (sweepAngle == 0)
            {
                sweepAngle = 0.001;
            }
            if (tempPoint == null)
            {
                _startAngle += sweepAngle;
                incline -= sweepAngle;
                continue;
            }
            if (tempPoint.__n8e460346e8391531988bbcb9() > 0f)
            {
                ᜀ(tempPoint, oval, _startAngle, (float)sweepAngle, incline);
            }
            System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
            if (sweepAngle != 360)
            {
                gp.AddPie(oval.X, oval.Y, oval.Width, oval.Height, (float)_startAngle, (float)sweepAngle);
            }
            else
            {
                gp.AddArc(oval, (float)_startAngle, (float)sweepAngle);
            }
            tempPoint.ᜣ().ᜀ(gp);
            if (tempPoint.__n8e460346e8391531988bbcb9() > 0f)
            {
                renderer.ᜃ();
            }
            _startAngle += sweepAngle;
            incline -= sweepAngle;
        }

        //绘制第二图表
        _startAngle = total == 0 ? 0 : System.Math.Abs(values[0]) / total * 360 / 2;
        if (firstCount == 1)
            _startAngle = 0;
        double b2;
        b2 = (double)secondRadius / (double)(1 + series.__n844e20388dd97f9e974f1348() / 100.0f);
        System.Drawing.RectangleF pieDoughnut;
        pieDoughnut = new System.Drawing.RectangleF((float)(_offsetDoughnutX - b2), (float)(_offsetDoughnutY - b2), (float)(2 * b2), (float)(2 * b2));
        incline = -_startAngle;
        for (int dot = 0; dot < values1.Length; dot++)
        {
            if (values1[dot] == 0)
            {
                continue;
            }
            int index = values.Length - 1 + dot;
            bks temListPointStyle = _vvd.ᜁ(index);
            sweepAngle = ᜀ(values1[dot], total2);
            if (sweepAngle == 0)
            {
                sweepAngle = 0.001;
            }
            if (temListPointStyle.__n8e460346e8391531988bbcb9() > 0f)
            {
                ᜀ(temListPointStyle, pieDoughnut, _startAngle, (float)sweepAngle, incline);
            }
            System.Drawing.Drawing2D.GraphicsPath gp1 = new System.Drawing.Drawing2D.GraphicsPath();
            gp1.AddPie(pieDoughnut.X, pieDoughnut.Y, pieDoughnut.Width, pieDoughnut.Height, (float)_startAngle, (float)sweepAngle);
            temListPointStyle.trf().ᜀ(gp1);
            if (temListPointStyle.__n8e460346e8391531988bbcb9() > 0f)
            {
                renderer.ᜃ();
            }
            _startAngle += sweepAngle;
            incline -= sweepAngle;
        }

        _startAngle = total == 0 ? 0 : System.Math.Abs(values[0]) / total * 360 / 2;
        if (firstCount == 1)
            _startAngle = 0;
        incline = -_startAngle;
        double[] startAngles = new double[values1.Length];
        double[] sweepAngles = new double[values1.Length];
        for (int dot = 0; dot < values1.Length; dot++)
        {
            if (values1[dot] == 0)
            {
                continue;
            }
            int index = values.Length - 1 + dot;
            bks temListPointStyle = _vvd.ᜁ(index);
            sweepAngle = ᜀ(values1[dot], total2);
            if (sweepAngle == 0)
            {
                sweepAngle = 0.001;
            }
            if (temListPointStyle.__n8e460346e8391531988bbcb9() > 0f)
            {
                ᜀ(temListPointStyle, pieDoughnut, _startAngle, (float)sweepAngle, incline);
            }
            System.Drawing.Drawing2D.GraphicsPath gp1 = new System.Drawing.Drawing2D.GraphicsPath();
            if (sweepAngle != 360)
            {
                gp1.AddPie(pieDoughnut.X, pieDoughnut.Y, pieDoughnut.Width, pieDoughnut.Height, (float)_startAngle, (float)sweepAngle);
            }
            else
            {
                gp1.AddArc(pieDoughnut, (float)_startAngle, (float)sweepAngle);
            }
            temListPointStyle.ᜣ().ᜀ(gp1);
            if (temListPointStyle.__n8e460346e8391531988bbcb9() > 0f)
            {
                renderer.ᜃ();
            }
            startAngles[dot] = _startAngle;
            sweepAngles[dot] = sweepAngle;
            _startAngle += sweepAngle;
            incline -= sweepAngle;
        }

        if (series.ᜇ() && total != 0)
        {
            if (System.Math.Abs(values[0]) / total * 2 * System.Math.PI > System.Math.PI)
            {
                double rd;
                rd = System.Math.Acos((b1 - b2) / (_offsetDoughnutX - _offsetPieX));
                System.Drawing.PointF point1 = new System.Drawing.PointF((float)(_offsetPieX + b1 * System.Math.Cos(rd)), (float)(_offsetPieY - b1 * System.Math.Sin(rd)));
                System.Drawing.PointF point2 = new System.Drawing.PointF((float)(_offsetDoughnutX + b2 * System.Math.Cos(rd)), (float)(_offsetDoughnutY - b2 * System.Math.Sin(rd)));
                System.Drawing.PointF point3 = new System.Drawing.PointF((float)(_offsetPieX + b1 * System.Math.Cos(-rd)), (float)(_offsetPieY - b1 * System.Math.Sin(-rd)));
                System.Drawing.PointF point4 = new System.Drawing.PointF((float)(_offsetDoughnutX + b2 * System.Math.Cos(-rd)), (float)(_offsetDoughnutY - b2 * System.Math.Sin(-rd)));

                if (_f != null && _f.__n8e460346e8391531988bbcb9() > 0)
                {
                    float r1;
                    r1 = (float)(b1 * _f.__n8e460346e8391531988bbcb9() / 100.0);
                    point1.X += r1;
                    point3.X += r1;
                }

                int ind;
                ind = ᜀ(startAngles, sweepAngles, rd * 180 / System.Math.PI);
                bks slicePoint;
                slicePoint = series.ᜏ().ᜁ(values.Length - 1 + ind);
                if (slicePoint.__n8e460346e8391531988bbcb9() > 0)
                {
                    float r2;
                    r2 = (float)(b2 * slicePoint.__n8e460346e8391531988bbcb9() / 100.0);
                    double midAngle;
                    midAngle = (360 - startAngles[ind] - sweepAngles[ind] / 2) * System.Math.PI / 180 % (System.Math.PI * 2);
                    point4.X += (float)(r2 * System.Math.Cos(midAngle));
                    point4.Y -= (float)(r2 * System.Math.Sin(midAngle));
                }

                ind = ᜀ(startAngles, sweepAngles, 360 - rd * 180 / System.Math.PI);
                slicePoint = series.ᜏ().ᜁ(values.Length - 1 + ind);
                if (slicePoint.__n8e460346e8391531988bbcb9() > 0)
                {
                    float r2;
                    r2 = (float)(b2 * slicePoint.__n8e460346e8391531988bbcb9() / 100.0);
                    double midAngle;
                    midAngle = (360 - startAngles[ind] - sweepAngles[ind] / 2) * System.Math.PI / 180 % (System.Math.PI * 2);
                    point2.X += (float)(r2 * System.Math.Cos(midAngle));
                    point2.Y -= (float)(r2 * System.Math.Sin(midAngle));
                }

                series.ᜤ().ᜀ(point1, point2);
                series.ᜤ().ᜀ(point3, point4);
            }
            else
            {
                _startAngle = total == 0 ? 0 : System.Math.Abs(values[0]) / total * System.Math.PI;
                if (firstCount == 1)
                    _startAngle = 0;
                double px;
                px = _offsetPieX + b1 * System.Math.Cos(_startAngle);
                double py;
                py = _offsetPieY - b1 * System.Math.Sin(_startAngle);
                double dist;
                dist = System.Math.Sqrt(System.Math.Pow(py - _offsetDoughnutY, 2) + System.Math.Pow(px - _offsetDoughnutX, 2));
                double rd;
                rd = System.Math.Acos((_offsetDoughnutX - px) / dist) + System.Math.Acos(b2 / dist);
                System.Drawing.PointF point1 = new System.Drawing.PointF((float)px, (float)py);
                System.Drawing.PointF point2 = new System.Drawing.PointF((float)(_offsetDoughnutX + b2 * System.Math.Cos(System.Math.PI - rd)), (float)(_offsetDoughnutY - b2 * System.Math.Sin(System.Math.PI - rd)));
                System.Drawing.PointF point3 = new System.Drawing.PointF((float)(_offsetPieX + b1 * System.Math.Cos(-_startAngle)), (float)(_offsetPieY - b1 * System.Math.Sin(-_startAngle)));
                System.Drawing.PointF point4 = new System.Drawing.PointF((float)(_offsetDoughnutX + b2 * System.Math.Cos(rd + System.Math.PI)), (float)(_offsetDoughnutY - b2 * System.Math.Sin(rd + System.Math.PI)));

                if (_f != null && _f.__n8e460346e8391531988bbcb9() > 0)
                {
                    float r1;
                    r1 = (float)(b1 * _f.__n8e460346e8391531988bbcb9() / 100.0);
                    point1.X += r1;
                    point3.X += r1;
                }

                int ind;
                ind = ᜀ(startAngles, sweepAngles, rd * 180 / System.Math.PI);
                bks slicePoint;
                slicePoint = series.ᜏ().ᜁ(values.Length - 1 + ind);
                if (slicePoint.__n8e460346e8391531988bbcb9() > 0)
                {
                    float r2;
                    r2 = (float)(b2 * slicePoint.__n8e460346e8391531988bbcb9() / 100.0);
                    double midAngle;
                    midAngle = (360 - startAngles[ind] - sweepAngles[ind] / 2) * System.Math.PI / 180 % (System.Math.PI * 2);
                    point4.X += (float)(r2 * System.Math.Cos(midAngle));
                    point4.Y -= (float)(r2 * System.Math.Sin(midAngle));
                }

                ind = ᜀ(startAngles, sweepAngles, 360 - rd * 180 / System.Math.PI);
                slicePoint = series.ᜏ().ᜁ(values.Length - 1 + ind);
                if (slicePoint.__n8e460346e8391531988bbcb9() > 0)
                {
                    float r2;
                    r2 = (float)(b2 * slicePoint.__n8e460346e8391531988bbcb9() / 100.0);
                    double midAngle;
                    midAngle = (360 - startAngles[ind] - sweepAngles[ind] / 2) * System.Math.PI / 180 % (System.Math.PI * 2);
                    point2.X += (float)(r2 * System.Math.Cos(midAngle));
                    point2.Y -= (float)(r2 * System.Math.Sin(midAngle));
                }

                series.ᜤ().ᜀ(point1, point2);
                series.ᜤ().ᜀ(point3, point4);
            }
        }

        bph temPointStyle;
        temPointStyle = series.ᝌ();
        _startAngle = total == 0 ? 0 : System.Math.Abs(values[0]) / total * 180;
        double start;
        start = -_startAngle;
        if (firstCount == 1)
            _startAngle = 0;
        sweepAngle = 0;

        float defaultFontSize;
        defaultFontSize = chart.__n353581f5e56762bc03effb33();

        for (int j = 0; j < values.Length + values1.Length; j++)
        {
            bks temListPoints = null;
            double explosion = 0;
            if (j != 0)
            {
                temListPoints = _vvd.ᜁ(j - 1);
            }
            else if (_f != null)
            {
                temListPoints = _f;
            }
            if (temListPoints != null)
            {
                temPointStyle = temListPoints.ᜠ();
                explosion = temListPoints.__n8e460346e8391531988bbcb9() / 100f;
            }
            float fnts = 0.0f;
            if (!temPointStyle.vbo().ᜣ().ᜂ())
            {
                fnts = chart.ᜢ() * 0.2f;
            }
            else
            {
                fnts = chart.ᜢ() * 0.175f;
            }
            double v1 = totalF == 0 ? 0.01 : (j < firstCount ? values[j] : values1[j - firstCount]) / totalF;
            System.Drawing.SizeF ss = new System.Drawing.SizeF(0f, 0f);
            ss = ᜀ(renderer, chart.ᜪ(), _indexOf, j - 1, v1, fnts, defaultFontSize, values[0]);
            double xss = 0;
            double yss = 0;
            double offset = 0;
            double radius;
            if (j < firstCount)
            {
                v1 = totalF == 0 ? 0.01 : values[j] / totalF;
                sweepAngle = total == 0 ? 0 : values[j] / total * 360;
                radius = b1;
                offset = b1 * explosion;
            }
            else
            {
                v1 = totalF == 0 ? 0.01 : values1[j - firstCount] / totalF;
                if (j == firstCount)
                {
                    _startAngle = total == 0 ? 0 : -System.Math.Abs(values[0]) / total * 180;
                    start = -_startAngle;
                    if (firstCount == 1)
                        _startAngle = 0;
                }
                sweepAngle = total2 == 0 ? 0 : values1[j - firstCount] / total2 * 360;
                radius = b2;
                offset = b2 * explosion;
            }
            if (sweepAngle == 0)
            {
                continue;
            }
            double midAngle;
            midAngle = (_startAngle - sweepAngle / 2) % 360;
            double radianDegree1;
            radianDegree1 = midAngle * System.Math.PI / 180;//中心位置（弧度）
            double point = 0;
            bool flag = false;
            sprᵮ position = temPointStyle.__n01485efd6a05ab365aec7ee8();
            while (!flag)
            {
                switch (position)
                {
                    case sprᵮ.ᜁ:
                        point = offset + radius * 0.5;
                        xss = point * System.Math.Cos(radianDegree1);
                        yss = point * System.Math.Sin(radianDegree1);
                        xss = xss - ss.Width / 2;
                        yss = yss + ss.Height / 2;
                        flag = true;
                        break;
                    case sprᵮ.ᜃ:
                        point = offset + radius * 0.96;
                        xss = point * System.Math.Cos(radianDegree1);
                        yss = point * System.Math.Sin(radianDegree1);
                        ᜀ(ref xss, ref yss, midAngle, ss);
                        flag = true;
                        break;
                    case sprᵮ.ᜄ:
                        point = offset + radius * 1.04;
                        xss = point * System.Math.Cos(radianDegree1);
                        yss = point * System.Math.Sin(radianDegree1);
                        ᜁ(ref xss, ref yss, midAngle, ss);
                        flag = true;
                        break;
                    case sprᵮ.ᜉ:
                        point = offset + radius * 1.04;
                        xss = point * System.Math.Cos(radianDegree1);
                        yss = point * System.Math.Sin(radianDegree1);
                        ᜁ(ref xss, ref yss, midAngle, ss);
                        flag = true;
                        break;
                    case sprᵮ.ᜂ:
                    default:
                        point = offset + radius * 0.96;
                        xss = point * System.Math.Cos(radianDegree1);
                        yss = point * System.Math.Sin(radianDegree1);
                        ᜀ(ref xss, ref yss, midAngle, ss);
                        System.Drawing.RectangleF recs = new System.Drawing.RectangleF((float)xss, (float)yss, ss.Width, ss.Height);
                        bool r1 = ᜀ(renderer, (float)start, (float)_startAngle, (float)sweepAngle, (float)radius, (float)offset, recs, temPointStyle);
                        if (r1)
                        {
                            flag = true;
                        }
                        else
                        {
                            System.Drawing.PointF r2 = ᜀ(renderer, (float)start, (float)_startAngle, (float)sweepAngle, (float)radius, (float)offset, ss, temPointStyle);
                            if (!r2.IsEmpty)
                            {
                                xss = r2.X;
                                yss = r2.Y;
                                flag = true;
                            }
                            else
                            {
                                flag = false;
                                position = sprᵮ.ᜄ;
                            }
                        }
                        break;
                }
            }

            if (j < firstCount)
            {
                xss = _offsetPieX + xss;
                yss = _offsetPieY - yss;
            }
            else
            {
                xss = _offsetDoughnutX + xss;
                yss = _offsetDoughnutY - yss;
            }
            if (temPointStyle.__n01485efd6a05ab365aec7ee8() == sprᵮ.ᜉ)
            {
                temPointStyle.vbo().fjl = new System.Drawing.Rectangle(sprច.ᜅ(xss), sprច.ᜅ(yss), sprច.ᜅ(ss.Width), sprច.ᜅ(ss.Height));
                temPointStyle.vbo().fkb();
                xss = temPointStyle.vbo().fjk.X;
                yss = temPointStyle.vbo().fjk.Y;
            }
            System.Drawing.RectangleF rec5 = new System.Drawing.RectangleF((float)xss, (float)yss, ss.Width, ss.Height);
            ᜀ(renderer, chart, _indexOf, j - 1, v1, rec5, values[0]);
            _startAngle = _startAngle - sweepAngle;//起始角度变化
            start = start + sweepAngle;
        }
    }
}
