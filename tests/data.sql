-- 测试数据
update webBase set webAnn='本店公告', proImgWidth=120, proImgHeight=90;
insert into proInfo (proTitle, oldPrice, BrandAtt) values ('<b>苹果</b>', 10, ',1,2,'), ('香蕉', 20.5, ',2,'), ('橙子', 30, ',3,'),
    ('p4', 1, ''), ('p5', 1, ''), ('p6', 1, ''), ('p7', 1, ''), ('p8', 1, ''), ('p9', 1, ''), ('p10', 1, ''), ('p11', 1, ''), ('p12', 1, '');
