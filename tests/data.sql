-- 测试数据
update webBase set webAnn='本店公告', proImgWidth=120, proImgHeight=90;
insert into proInfo (proTitle, oldPrice, BrandAtt) values ('<b>苹果</b>', 10, ',1,2,'), ('香蕉', 20.5, ',2,'), ('橙子', 30, ',3,'),
    ('p4', 1, ''), ('p5', 1, ''), ('p6', 1, ''), ('p7', 1, ''), ('p8', 1, ''), ('p9', 1, ''), ('p10', 1, ''), ('p11', 1, ''), ('p12', 1, '');
insert into BaseTable (BaseNo, BaseType, BaseMemo) values ('01', '02', '0.8'), ('02', '02', '0.9');
insert into UserInfo (Mail, UserName, Upwd, HeadFlag, IsDet) values ('zhang@shop.test', '张三', '123456', '01', 0), ('li@shop.test', '李四', '123456', '02', 1);
insert into MenuInfo (proId, MenuUrl) values (5, ''), (0, 'prolist.aspx'), (0, 'order.aspx');
insert into System_Var (VarCode, VarValue) values ('shopTel', '010-12345678');
insert into poster (AdDim, imgUrl, LinkUrl) values ('top', 'upload/ad.jpg', 'http://shop.test/');
