create table admin (id int identity(1,1) primary key, admin nvarchar(50), password nvarchar(50));
create table type (id int identity(1,1) primary key, class_name nvarchar(50));
create table news (id int identity(1,1) primary key, classid int, title nvarchar(200), contents nvarchar(max),
  oSource nvarchar(100), oAuthor nvarchar(100), picurl nvarchar(200), data datetime, hklick int default 0);
create table links (id int identity(1,1) primary key, name nvarchar(100), url nvarchar(200), logo nvarchar(200),
  txt_or_logo int);
insert into admin (admin, password) values ('admin', 'admin888');
insert into type (class_name) values ('News');
insert into type (class_name) values ('Sports');
insert into type (class_name) values ('Technology');
